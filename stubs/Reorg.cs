// Stand-in for the runtime's reorganization host (GeneXus.Reorg) and its messages
// (GeneXus.Resources): the options that a run was started with, the record counts, the check's
// error, and the blocks that a reorganization registers and submits.
using System;
using System.Collections.Generic;
using System.Reflection;
using GeneXus.Application;
namespace GeneXus.Reorg {
   public abstract class GXReorganization
   {
      /// <summary>
      /// The command line that the run was started with.
      /// </summary>
      public static string[] Args = new string[] {} ;
      public int ExitCode ;
      protected IGxContext context ;
      protected bool IsMain ;
      internal Dictionary<int, string> Msgs = new Dictionary<int, string>( ) ;
      public GXReorganization( )
      {
         ReorgExecute.Running = this ;
      }

      public abstract void initialize( ) ;

      public abstract void cleanup( ) ;

      protected bool MustRunCheck( )
      {
         return Array.IndexOf( Args, "--no-check") < 0 ;
      }

      protected bool PrintOnlyRecordCount( )
      {
         return Array.IndexOf( Args, "--record-count-only") >= 0 ;
      }

      protected bool IsResumeMode( )
      {
         return Array.IndexOf( Args, "--resume") >= 0 ;
      }

      protected void PrintRecordCount( string table ,
                                       int count )
      {
         Console.WriteLine( "Table " + table + ": " + count + " records") ;
      }

      protected void SetCheckError( string msg )
      {
         Console.Error.WriteLine( msg) ;
         ExitCode = 1 ;
      }

      protected void SetMsg( int block ,
                             string msg )
      {
         Msgs[block] = msg ;
      }

   }

   public static class ReorgExecute
   {
      public static GXReorganization Running ;
      static SortedDictionary<int, Tuple<GXReorganization, string, Object[]>> blocks = new SortedDictionary<int, Tuple<GXReorganization, string, Object[]>>( ) ;
      public static void RegisterBlockForSubmit( int block ,
                                                 string method ,
                                                 Object[] parms )
      {
         blocks[block] = Tuple.Create( Running, method, parms) ;
      }

      /// <summary>
      /// Runs the blocks registered since the last call, in ascending number. The first block that
      /// throws stops the run with a non-zero exit code.
      /// </summary>
      public static void SubmitAll( )
      {
         SortedDictionary<int, Tuple<GXReorganization, string, Object[]>> submitted = blocks ;
         blocks = new SortedDictionary<int, Tuple<GXReorganization, string, Object[]>>( ) ;
         foreach ( KeyValuePair<int, Tuple<GXReorganization, string, Object[]>> block in submitted )
         {
            GXReorganization reorg = block.Value.Item1 ;
            Console.WriteLine( reorg.Msgs[block.Key]) ;
            try
            {
               reorg.GetType( ).GetMethod( block.Value.Item2).Invoke( reorg, block.Value.Item3) ;
            }
            catch ( TargetInvocationException e )
            {
               Console.Error.WriteLine( e.InnerException.Message) ;
               reorg.ExitCode = 1 ;
               return ;
            }
         }
      }

   }

}

namespace GeneXus.Resources {
   public static class GXResourceManager
   {
      static Dictionary<string, string> messages = new Dictionary<string, string> {
         {"GXM_column_exist", "Column {0} already exists in table {1}"},
         {"GXM_table_exist", "Table {0} already exists"},
         {"GXM_fileupdate", "Altering table {0}{1}"},
         {"GXM_filecrea", "Creating table {0}{1}"}
      } ;
      public static string GetMessage( string key ,
                                       Object[] args )
      {
         return String.Format( messages[key], args) ;
      }

   }

}
