// Stand-in for the runtime's data access (GeneXus.Data, GeneXus.Data.ADO and GeneXus.Data.NTier):
// data stores on PostgreSQL through Npgsql, statements run one by one, and cursors whose rows are
// copied into their buffers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using GeneXus.Application;
using Npgsql;
namespace GeneXus.Data {
   public interface IGxDataStore
   {
      NpgsqlConnection Db { get ; }

   }

   public enum GxErrorMask
   {
   }

}

namespace GeneXus.Data.ADO {
   public class GxDataStore : IGxDataStore
   {
      public NpgsqlConnection Db { get ; set ; }

   }

   public static class DataStoreUtil
   {
      /// <summary>
      /// Opens a connection for each data store that datastores.json, beside the build, names.
      /// </summary>
      public static void LoadDataStores( IGxContext context )
      {
         string settings = File.ReadAllText( Path.Combine( AppContext.BaseDirectory, "datastores.json")) ;
         foreach ( KeyValuePair<string, string> ds in JsonSerializer.Deserialize<Dictionary<string, string>>( settings) )
         {
            NpgsqlConnection db = new NpgsqlConnection( ds.Value) ;
            db.Open( ) ;
            ((GxContext)context).DataStores[ds.Key] = new GxDataStore { Db = db } ;
         }
      }

   }

   /// <summary>
   /// Runs its statement on its own, outside any transaction, and lets a database error out as an
   /// exception.
   /// </summary>
   public class GxCommand
   {
      public GxErrorMask ErrorMask ;
      protected NpgsqlCommand cmd ;
      public GxCommand( NpgsqlConnection db ,
                        string stmt ,
                        IGxDataStore ds ,
                        int n ,
                        bool b1 ,
                        bool b2 ,
                        Object parms )
      {
         cmd = new NpgsqlCommand( stmt, db) ;
      }

      public void ExecuteStmt( )
      {
         cmd.ExecuteNonQuery( ) ;
      }

      public void Drop( )
      {
         cmd.Dispose( ) ;
      }

   }

}

namespace GeneXus.Data.NTier {
   public interface IDataStoreHelper
   {
      string[] getCursors( ) ;

   }

   public interface IDataStoreProvider
   {
      void execute( int cursor ) ;

      void execute( int cursor ,
                    Object[] parms ) ;

      void readNext( int cursor ) ;

      int getStatus( int cursor ) ;

      void close( int cursor ) ;

   }

   /// <summary>
   /// Runs cursor N of its helper on the Default data store. Column i of each row fetched goes
   /// into slot 0 of buffer i of group N, and status 101 means that no row came.
   /// </summary>
   public class DataStoreProvider : IDataStoreProvider
   {
      protected IGxContext context ;
      protected IDataStoreHelper helper ;
      protected Object[][] buffers ;
      protected NpgsqlDataReader[] readers ;
      protected int[] status ;
      public DataStoreProvider( IGxContext context ,
                                IDataStoreHelper helper ,
                                Object[][] buffers )
      {
         this.context = context;
         this.helper = helper;
         this.buffers = buffers;
         readers = new NpgsqlDataReader[buffers.Length] ;
         status = new int[buffers.Length] ;
      }

      public void execute( int cursor )
      {
         execute( cursor, new Object[] {}) ;
      }

      public void execute( int cursor ,
                           Object[] parms )
      {
         NpgsqlCommand cmd = new NpgsqlCommand( helper.getCursors( )[cursor], context.GetDataStore("Default").Db) ;
         foreach ( Object parm in parms )
         {
            cmd.Parameters.Add( new NpgsqlParameter { Value = parm }) ;
         }
         readers[cursor] = cmd.ExecuteReader( ) ;
         readNext( cursor) ;
      }

      public void readNext( int cursor )
      {
         if ( readers[cursor].Read( ) )
         {
            status[cursor] = 0 ;
            for ( int i = 0 ; i < buffers[cursor].Length ; i++ )
            {
               Array buffer = (Array)buffers[cursor][i] ;
               buffer.SetValue( Convert.ChangeType( readers[cursor].GetValue( i), buffer.GetType( ).GetElementType( )), 0) ;
            }
         }
         else
         {
            status[cursor] = 101 ;
         }
      }

      public int getStatus( int cursor )
      {
         return status[cursor] ;
      }

      public void close( int cursor )
      {
         readers[cursor].Dispose( ) ;
      }

   }

}
