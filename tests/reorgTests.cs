/*
 * Tests the reorg program against a PostgreSQL database that the constructor resets from
 * gam402.sql before each test. Run calls reorg.Main with given options, captures everything
 * printed and returns the exit code, while the test called
 * CalledWithTheCallersContextUpgradesItsDatabase builds reorg on the test's own context instead.
 * Query, HasColumn and Schema then read the database to check what the run changed or left alone.
 */
using System;
using System.IO;
using GeneXus.Application;
using GeneXus.Data.ADO;
using GeneXus.Reorg;
using Npgsql;
using Xunit;
namespace Jalnora.Security.API {
   /// <summary>
   /// Each test loads the 4.02 stand-in afresh. The tests share one database, so they stay in this
   /// one class, which xunit runs one test at a time.
   /// </summary>
   public class reorgTests
   {
      protected GxContext context ;
      /// <summary>
      /// Holds stdout and stderr of the last Run interleaved in print order, so one string can be
      /// compared against the whole expected transcript.
      /// </summary>
      protected string output ;
      public reorgTests( )
      {
         context = new GxContext( ) ;
         // Opens a new connection per test instance; xunit builds a fresh instance for each test,
         // so every test also reruns gam402.sql below.
         DataStoreUtil.LoadDataStores( context);
         Query( File.ReadAllText( Path.Combine( AppContext.BaseDirectory, "gam402.sql"))) ;
      }

      /// <summary>
      /// Binds values in order as the positional parameters $1, $2 and returns the first column of
      /// the first row, so COUNT(*) comes back as a long, hence the 3L and 2L expectations.
      /// </summary>
      Object Query( string stmt ,
                    params Object[] values )
      {
         NpgsqlCommand cmd = new NpgsqlCommand( stmt, context.GetDataStore("Default").Db) ;
         foreach ( Object value in values )
         {
            cmd.Parameters.Add( new NpgsqlParameter { Value = value }) ;
         }
         return cmd.ExecuteScalar( ) ;
      }

      bool HasColumn( string table ,
                      string column )
      {
         // PostgreSQL folds unquoted names to lower case, so callers pass lowercase table and
         // column names.
         return (long)Query( "SELECT COUNT(*) FROM information_schema.columns WHERE table_schema = 'gam' AND table_name = $1 AND column_name = $2", table, column) > 0 ;
      }

      /// <summary>
      /// Every relation of gam (tables, views, indexes) with its columns and their types.
      /// </summary>
      string Schema( )
      {
         // Comparing two results of this detects any relation or column that was added, dropped or
         // retyped.
         return (string)Query( "SELECT string_agg(C.relname || '.' || A.attname || ' ' || format_type(A.atttypid, A.atttypmod), ', ' ORDER BY C.relname, A.attname) FROM pg_class C JOIN pg_namespace N ON N.oid = C.relnamespace JOIN pg_attribute A ON A.attrelid = C.oid WHERE N.nspname = $1 AND A.attnum > 0 AND NOT A.attisdropped", "gam") ;
      }

      int Run( params string[] args )
      {
         TextWriter stdout = Console.Out ;
         TextWriter stderr = Console.Error ;
         StringWriter printed = new StringWriter( ) ;
         Console.SetOut( printed) ;
         // Both streams go to one writer so that, as AFailingBlockStopsTheRun relies on, a block's
         // progress line and its error stay in the order they were printed.
         Console.SetError( printed) ;
         try
         {
            return reorg.Main( args) ;
         }
         finally
         {
            Console.SetOut( stdout) ;
            Console.SetError( stderr) ;
            output = printed.ToString( ) ;
         }
      }

      [Fact]
      public void UpgradeCountsThenRunsEachBlock( )
      {
         Query( "INSERT INTO gam.AppMenuOption VALUES ($1), ($2)", "a", "b") ;
         Query( "INSERT INTO gam.UserAtt VALUES ($1)", 1) ;
         // Record counts come first, then one message per block in ascending block order.
         Assert.Equal( 0, Run( )) ;
         Assert.Equal( "Table AppMenuOption: 2 records\nTable UserAtt: 1 records\nTable User: 0 records\nAltering table AppMenuOption\nAltering table UserAtt\nCreating table UserRepositoryProp\nCreating table SessionLog\nCreating table LoginTmp\nAltering table User\n", output) ;
         Assert.True( HasColumn( "appmenuoption", "appmnuoptresource")) ;
         Assert.Equal( 2048, Query( "SELECT character_maximum_length FROM information_schema.columns WHERE table_schema = 'gam' AND table_name = $1 AND column_name = $2", "appmenuoption", "appmnuoptrelprmpar")) ;
         Assert.True( HasColumn( "useratt", "useratttoken")) ;
         Assert.Equal( 3L, Query( "SELECT COUNT(*) FROM information_schema.table_constraints WHERE table_schema = 'gam' AND constraint_type = 'PRIMARY KEY' AND table_name IN ($1, $2, $3)", "userrepositoryprop", "sessionlog", "logintmp")) ;
         Assert.Equal( 2L, Query( "SELECT COUNT(*) FROM pg_indexes WHERE schemaname = 'gam' AND tablename = 'User' AND indexname IN ($1, $2)", "uemail", "uactivationkey")) ;
      }

      [Fact]
      public void CheckRefusesASecondRunAndChangesNothing( )
      {
         Assert.Equal( 0, Run( )) ;
         // A row written after the first run must survive the refused second run, proving the
         // check touched no data.
         Query( "INSERT INTO gam.SessionLog VALUES ($1, $2, $3, now( ), $4)", 1, "token", "guid", "login") ;
         string before = Schema( ) ;
         Assert.NotEqual( 0, Run( )) ;
         Assert.Equal( "Column AppMnuOptResource already exists in table AppMenuOption\n", output) ;
         Assert.Equal( before, Schema( )) ;
         Assert.Equal( 1L, Query( "SELECT COUNT(*) FROM gam.SessionLog")) ;
      }

      [Fact]
      public void CheckNamesTheFirstObjectInItsOrder( )
      {
         // Each step adds an object that the check reaches earlier, so the message moves from
         // LoginTmp to SessionLog to UserAttToken; the check reports only the first conflict it
         // meets.
         Query( "CREATE TABLE gam.LoginTmp (LoginTmpTokenState CHAR(60))") ;
         string before = Schema( ) ;
         Assert.NotEqual( 0, Run( )) ;
         Assert.Equal( "Table LoginTmp already exists\n", output) ;
         Assert.Equal( before, Schema( )) ;
         Query( "CREATE VIEW gam.SessionLog AS SELECT 1 AS RepId") ;
         // Only the message matters here, so the exit code is ignored.
         Run( ) ;
         Assert.Equal( "Table SessionLog already exists\n", output) ;
         Query( "ALTER TABLE gam.UserAtt ADD UserAttToken CHAR(40)") ;
         Run( ) ;
         Assert.Equal( "Column UserAttToken already exists in table UserAtt\n", output) ;
      }

      [Fact]
      public void RecordCountOnlyPrintsTheCountsAndChangesNothing( )
      {
         Query( "INSERT INTO gam.\"User\" VALUES ($1, $2)", "ann@example.com", "key") ;
         string before = Schema( ) ;
         Assert.Equal( 0, Run( "--record-count-only")) ;
         Assert.Equal( "Table AppMenuOption: 0 records\nTable UserAtt: 0 records\nTable User: 1 records\n", output) ;
         Assert.Equal( before, Schema( )) ;
      }

      [Fact]
      public void WithoutCheckWhatStandsInTheWayIsDroppedAndCreatedAgain( )
      {
         // A table holding a row, a view and an index on the wrong column all sit where the run
         // creates objects; with --no-check each is replaced, so the row is gone and uemail ends
         // up indexing useremail.
         Query( "CREATE TABLE gam.SessionLog (RepId integer)") ;
         Query( "INSERT INTO gam.SessionLog VALUES ($1)", 7) ;
         Query( "CREATE VIEW gam.LoginTmp AS SELECT 1 AS LoginTmpTokenState") ;
         Query( "CREATE INDEX UEMAIL ON gam.\"User\" (UserActKey)") ;
         Assert.Equal( 0, Run( "--no-check")) ;
         Assert.Equal( 0L, Query( "SELECT COUNT(*) FROM gam.SessionLog")) ;
         Assert.True( HasColumn( "sessionlog", "seslogdetail")) ;
         Assert.True( HasColumn( "logintmp", "logintmpdata")) ;
         Assert.Equal( "CREATE INDEX uemail ON gam.\"User\" USING btree (useremail)", Query( "SELECT indexdef FROM pg_indexes WHERE schemaname = 'gam' AND indexname = $1", "uemail")) ;
         Assert.True( HasColumn( "useratt", "useratttoken")) ;
      }

      [Fact]
      public void ResumeRunsTheBlocksWithoutCounts( )
      {
         // With --resume no record counts are printed, so output starts at the first block's
         // message.
         Assert.Equal( 0, Run( "--resume")) ;
         Assert.StartsWith( "Altering table AppMenuOption\n", output) ;
         Assert.True( HasColumn( "appmenuoption", "appmnuoptresource")) ;
      }

      [Fact]
      public void CalledWithTheCallersContextUpgradesItsDatabase( )
      {
         // Args is static and may still hold an earlier test's options, so it is cleared before
         // building reorg directly.
         GXReorganization.Args = new string[] {} ;
         reorg pgm = new reorg( context) ;
         pgm.execute( ) ;
         Assert.Equal( 0, pgm.ExitCode) ;
         Assert.True( HasColumn( "appmenuoption", "appmnuoptresource")) ;
         Assert.Equal( 1L, Query( "SELECT COUNT(*) FROM pg_indexes WHERE schemaname = 'gam' AND indexname = $1", "uactivationkey")) ;
      }

      [Fact]
      public void AFailingBlockStopsTheRun( )
      {
         // The column already exists, so the first block fails with 42701 and SubmitAll returns
         // before the UserAtt block runs.
         Query( "ALTER TABLE gam.AppMenuOption ADD AppMnuOptResource VARCHAR(2048)") ;
         Assert.NotEqual( 0, Run( "--no-check")) ;
         Assert.EndsWith( "Altering table AppMenuOption\n42701: column \"appmnuoptresource\" of relation \"appmenuoption\" already exists\n", output) ;
         Assert.False( HasColumn( "useratt", "useratttoken")) ;
      }

   }

}
