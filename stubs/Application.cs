// Stand-in for the runtime's GeneXus.Application: the context that holds the data stores that
// DataStoreUtil.LoadDataStores loads.
using System.Collections.Generic;
using GeneXus.Data;
namespace GeneXus.Application {
   public interface IGxContext
   {
      IGxDataStore GetDataStore( string id ) ;

      void SetDefaultTheme( string theme ) ;

   }

   public class GxContext : IGxContext
   {
      public Dictionary<string, IGxDataStore> DataStores = new Dictionary<string, IGxDataStore>( ) ;
      public IGxDataStore GetDataStore( string id )
      {
         return DataStores[id] ;
      }

      /// <summary>
      /// A theme only styles screens, and this program has none.
      /// </summary>
      public void SetDefaultTheme( string theme )
      {
      }

   }

}
