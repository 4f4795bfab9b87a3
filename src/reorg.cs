/*
 * Applies a fixed set of schema changes to the gam schema through the Default data store: it adds
 * two columns, changes one column's type, creates three tables and builds two indexes on "User".
 * execute first runs initialize, which wires single-element result buffers into pr_default, whose
 * cursor SQL comes from reorg__default. PreviousCheck then queries the PostgreSQL catalogs and
 * stops the run if any column or table to be added already exists. ExecuteReorganization prints
 * row counts, registers a message and a numbered block for each change with ReorgExecute, and
 * submits them. Every DDL statement runs through a new GxCommand stored in the shared RGZ field
 * and dropped after it executes.
 */
using System;
using GeneXus.Application;
using GeneXus.Data;
using GeneXus.Data.ADO;
using GeneXus.Data.NTier;
using GeneXus.Reorg;
using GeneXus.Resources;
namespace Jalnora.Security.API {
   public class reorg : GXReorganization
   {
      /// <summary>
      /// ExecuteReorganization goes ahead only while this is zero.
      /// </summary>
      protected short ErrCode ;
      /// <summary>
      /// Row counts read by TablesCount from cursors 0, 1 and 2 and passed to PrintRecordCount.
      /// </summary>
      protected int AppMenuOptionCount ;
      protected int UserAttCount ;
      protected int UserCount ;
      protected string scmdbuf ;
      /// <summary>
      /// Schema name given to the existence checks; PreviousCheck sets it to "gam", and the cursors
      /// lower-case it anyway.
      /// </summary>
      protected string sSchemaVar ;
      protected string sTableName ;
      protected string sMySchemaName ;
      protected string sMyColumnName ;
      /// <summary>
      /// The n-flags and the string fields below hold the last catalog row copied in tableexist or
      /// ColumnExist; each row read overwrites them.
      /// </summary>
      protected bool ntablename ;
      protected bool nschemaname ;
      protected bool ncolumnname ;
      protected bool nattrelid ;
      protected bool noid ;
      protected bool nrelname ;
      protected string tablename ;
      protected string schemaname ;
      protected string columnname ;
      protected string attrelid ;
      protected string oid ;
      protected string relname ;
      protected IGxDataStore dsGAM ;
      /// <summary>
      /// All DDL in this class runs on dsDefault.Db, even though the tables live in the gam schema.
      /// </summary>
      protected IGxDataStore dsDefault ;
      /// <summary>
      /// Shared command slot: each statement replaces it, so only one command is live at a time.
      /// </summary>
      protected GxCommand RGZ ;
      /// <summary>
      /// Created in initialize. Cursor numbers 0 to 5 index both the SQL list in
      /// reorg__default.getCursors and the buffer groups passed to the provider.
      /// </summary>
      protected IDataStoreProvider pr_default ;
      /// <summary>
      /// One-element buffer that cursor 0 fills with its COUNT(*) result; the count is read from
      /// element 0.
      /// </summary>
      protected int[] P00012_AAppMenuOptionCount ;
      protected int[] P00023_AUserAttCount ;
      protected int[] P00034_AUserCount ;
      /// <summary>
      /// Buffers for cursor 3, which reads pg_tables.
      /// </summary>
      protected string[] P00045_Atablename ;
      protected bool[] P00045_ntablename ;
      protected string[] P00045_Aschemaname ;
      protected bool[] P00045_nschemaname ;
      /// <summary>
      /// Buffers for cursor 4, which reads pg_views.
      /// </summary>
      protected string[] P00056_Atablename ;
      protected bool[] P00056_ntablename ;
      protected string[] P00056_Aschemaname ;
      protected bool[] P00056_nschemaname ;
      /// <summary>
      /// Buffers for cursor 5, the column lookup, which returns six values per row.
      /// </summary>
      protected string[] P00067_Atablename ;
      protected bool[] P00067_ntablename ;
      protected string[] P00067_Aschemaname ;
      protected bool[] P00067_nschemaname ;
      protected string[] P00067_Acolumnname ;
      protected bool[] P00067_ncolumnname ;
      protected string[] P00067_Aattrelid ;
      protected bool[] P00067_nattrelid ;
      protected string[] P00067_Aoid ;
      protected bool[] P00067_noid ;
      protected string[] P00067_Arelname ;
      protected bool[] P00067_nrelname ;
      /// <summary>
      /// Standalone constructor: it creates its own context, loads the data stores, marks itself as
      /// main and sets the theme.
      /// </summary>
      public reorg( )
      {
         context = new GxContext( ) ;
         DataStoreUtil.LoadDataStores( context);
         dsGAM = context.GetDataStore("GAM");
         dsDefault = context.GetDataStore("Default");
         IsMain = true ;
         context.SetDefaultTheme("Modern");
      }

      /// <summary>
      /// Constructor for running under a caller's context. It does not call LoadDataStores, so GAM
      /// and Default are taken from whatever that context already holds.
      /// </summary>
      public reorg( IGxContext context )
      {
         this.context = context;
         IsMain = false ;
         dsGAM = context.GetDataStore("GAM");
         dsDefault = context.GetDataStore("Default");
      }

      /// <summary>
      /// Args are stored before construction so the base class can see them; the process exit code
      /// comes from the base class's ExitCode.
      /// </summary>
      public static int Main( string[] args )
      {
         GXReorganization.Args = args ;
         reorg pgm = new reorg( ) ;
         pgm.execute( ) ;
         return pgm.ExitCode ;
      }

      public void release( )
      {
      }

      public void execute( )
      {
         // initialize has to come first, because PreviousCheck and TablesCount use pr_default,
         // which only initialize creates.
         initialize();
         executePrivate();
      }

      void executePrivate( )
      {
         // When the check fails, nothing is changed; the reason has already been recorded through
         // SetCheckError.
         if ( PreviousCheck( ) )
         {
            ExecuteReorganization();
         }
      }

      void FirstActions( )
      {
      }

      /// <summary>
      /// Adds AppMnuOptResource, then changes AppMnuOptRelPrmPar to VARCHAR(2048). Neither
      /// statement is wrapped in try, so a failure leaves the method at that statement.
      /// </summary>
      public void ReorganizeAppMenuOption( )
      {
         string cVar ;
         cVar = " ALTER TABLE gam.AppMenuOption ADD AppMnuOptResource VARCHAR(2048)  " ;
         RGZ = new GxCommand(dsDefault.Db, cVar, dsDefault, 0, true, false, null) ;
         RGZ.ErrorMask = (GxErrorMask)33 ;
         RGZ.ExecuteStmt() ;
         RGZ.Drop();
         cVar = " ALTER TABLE gam.AppMenuOption ALTER COLUMN AppMnuOptRelPrmPar TYPE VARCHAR(2048)  " ;
         RGZ = new GxCommand(dsDefault.Db, cVar, dsDefault, 0, true, false, null) ;
         RGZ.ErrorMask = (GxErrorMask)33 ;
         RGZ.ExecuteStmt() ;
         RGZ.Drop();
      }

      public void ReorganizeUserAtt( )
      {
         string cVar ;
         // Adds the CHAR(40) column UserAttToken to gam.UserAtt. No fallback is tried if this
         // fails.
         cVar = " ALTER TABLE gam.UserAtt ADD UserAttToken CHAR(40)  " ;
         RGZ = new GxCommand(dsDefault.Db, cVar, dsDefault, 0, true, false, null) ;
         RGZ.ErrorMask = (GxErrorMask)33 ;
         RGZ.ExecuteStmt() ;
         RGZ.Drop();
      }

      /// <summary>
      /// Creates gam.UserRepositoryProp. If the first CREATE throws, it clears the name by trying
      /// DROP TABLE, then DROP VIEW CASCADE, then DROP FUNCTION CASCADE, each only after the
      /// previous one throws, and then creates the table again.
      /// </summary>
      public void CreateUserRepositoryProp( )
      {
         string cVar ;
         try
         {
            // The primary key spans four columns, so one user and repository can hold many
            // property ids, each under several tokens.
            cVar = " CREATE TABLE gam.UserRepositoryProp (UserGUID CHAR(40) NOT NULL , RepId integer NOT NULL , UserRepPropId CHAR(60) NOT NULL , UserRepPropToken CHAR(40) NOT NULL , UserRepPropValue VARCHAR(400) , PRIMARY KEY(UserGUID, RepId, UserRepPropId, UserRepPropToken))  " ;
            RGZ = new GxCommand(dsDefault.Db, cVar, dsDefault, 0, true, false, null) ;
            RGZ.ErrorMask = (GxErrorMask)33 ;
            RGZ.ExecuteStmt() ;
            RGZ.Drop();
         }
         catch ( Exception )
         {
            // The drop chain exists because a view or function with the same name would block the
            // CREATE. CASCADE on the view and function drops also removes objects that depend on
            // them.
            try
            {
               cVar = " DROP TABLE gam.UserRepositoryProp " ;
               RGZ = new GxCommand(dsDefault.Db, cVar, dsDefault, 0, true, false, null) ;
               RGZ.ErrorMask = (GxErrorMask)33 ;
               RGZ.ExecuteStmt() ;
               RGZ.Drop();
            }
            catch ( Exception )
            {
               try
               {
                  cVar = " DROP VIEW gam.UserRepositoryProp CASCADE " ;
                  RGZ = new GxCommand(dsDefault.Db, cVar, dsDefault, 0, true, false, null) ;
                  RGZ.ErrorMask = (GxErrorMask)33 ;
                  RGZ.ExecuteStmt() ;
                  RGZ.Drop();
               }
               catch ( Exception )
               {
                  try
                  {
                     // Last fallback; if it also throws, the exception is swallowed and the second
                     // CREATE below decides the outcome.
                     cVar = " DROP FUNCTION gam.UserRepositoryProp CASCADE " ;
                     RGZ = new GxCommand(dsDefault.Db, cVar, dsDefault, 0, true, false, null) ;
                     RGZ.ErrorMask = (GxErrorMask)36 ;
                     RGZ.ExecuteStmt() ;
                     RGZ.Drop();
                  }
                  catch ( Exception )
                  {
                  }
               }
            }
            // This retry sits outside every inner try, so if it fails the exception leaves the
            // method.
            cVar = " CREATE TABLE gam.UserRepositoryProp (UserGUID CHAR(40) NOT NULL , RepId integer NOT NULL , UserRepPropId CHAR(60) NOT NULL , UserRepPropToken CHAR(40) NOT NULL , UserRepPropValue VARCHAR(400) , PRIMARY KEY(UserGUID, RepId, UserRepPropId, UserRepPropToken))  " ;
            RGZ = new GxCommand(dsDefault.Db, cVar, dsDefault, 0, true, false, null) ;
            RGZ.ErrorMask = (GxErrorMask)33 ;
            RGZ.ExecuteStmt() ;
            RGZ.Drop();
         }
      }

      /// <summary>
      /// Creates gam.SessionLog with the same create, drop-chain, recreate pattern as
      /// CreateUserRepositoryProp. Rows are keyed by repository, session token and log GUID; only
      /// SesLogDetail may be null.
      /// </summary>
      public void CreateSessionLog( )
      {
         string cVar ;
         try
         {
            cVar = " CREATE TABLE gam.SessionLog (RepId integer NOT NULL , SesToken CHAR(120) NOT NULL , SesLogGuid CHAR(40) NOT NULL , SesLogDateTime timestamp without time zone NOT NULL , SesLogType CHAR(30) NOT NULL , SesLogDetail TEXT , PRIMARY KEY(RepId, SesToken, SesLogGuid))  " ;
            RGZ = new GxCommand(dsDefault.Db, cVar, dsDefault, 0, true, false, null) ;
            RGZ.ErrorMask = (GxErrorMask)33 ;
            RGZ.ExecuteStmt() ;
            RGZ.Drop();
         }
         catch ( Exception )
         {
            try
            {
               cVar = " DROP TABLE gam.SessionLog " ;
               RGZ = new GxCommand(dsDefault.Db, cVar, dsDefault, 0, true, false, null) ;
               RGZ.ErrorMask = (GxErrorMask)33 ;
               RGZ.ExecuteStmt() ;
               RGZ.Drop();
            }
            catch ( Exception )
            {
               try
               {
                  cVar = " DROP VIEW gam.SessionLog CASCADE " ;
                  RGZ = new GxCommand(dsDefault.Db, cVar, dsDefault, 0, true, false, null) ;
                  RGZ.ErrorMask = (GxErrorMask)33 ;
                  RGZ.ExecuteStmt() ;
                  RGZ.Drop();
               }
               catch ( Exception )
               {
                  try
                  {
                     cVar = " DROP FUNCTION gam.SessionLog CASCADE " ;
                     RGZ = new GxCommand(dsDefault.Db, cVar, dsDefault, 0, true, false, null) ;
                     RGZ.ErrorMask = (GxErrorMask)36 ;
                     RGZ.ExecuteStmt() ;
                     RGZ.Drop();
                  }
                  catch ( Exception )
                  {
                  }
               }
            }
            cVar = " CREATE TABLE gam.SessionLog (RepId integer NOT NULL , SesToken CHAR(120) NOT NULL , SesLogGuid CHAR(40) NOT NULL , SesLogDateTime timestamp without time zone NOT NULL , SesLogType CHAR(30) NOT NULL , SesLogDetail TEXT , PRIMARY KEY(RepId, SesToken, SesLogGuid))  " ;
            RGZ = new GxCommand(dsDefault.Db, cVar, dsDefault, 0, true, false, null) ;
            RGZ.ErrorMask = (GxErrorMask)33 ;
            RGZ.ExecuteStmt() ;
            RGZ.Drop();
         }
      }

      /// <summary>
      /// Creates gam.LoginTmp with the same create, drop-chain, recreate pattern. Each row is keyed
      /// by its token state and must carry a timestamp and up to 5000 characters of data.
      /// </summary>
      public void CreateLoginTmp( )
      {
         string cVar ;
         try
         {
            cVar = " CREATE TABLE gam.LoginTmp (LoginTmpTokenState CHAR(60) NOT NULL , LoginTmpDateTime timestamp without time zone NOT NULL , LoginTmpData VARCHAR(5000) NOT NULL , PRIMARY KEY(LoginTmpTokenState))  " ;
            RGZ = new GxCommand(dsDefault.Db, cVar, dsDefault, 0, true, false, null) ;
            RGZ.ErrorMask = (GxErrorMask)33 ;
            RGZ.ExecuteStmt() ;
            RGZ.Drop();
         }
         catch ( Exception )
         {
            try
            {
               cVar = " DROP TABLE gam.LoginTmp " ;
               RGZ = new GxCommand(dsDefault.Db, cVar, dsDefault, 0, true, false, null) ;
               RGZ.ErrorMask = (GxErrorMask)33 ;
               RGZ.ExecuteStmt() ;
               RGZ.Drop();
            }
            catch ( Exception )
            {
               try
               {
                  cVar = " DROP VIEW gam.LoginTmp CASCADE " ;
                  RGZ = new GxCommand(dsDefault.Db, cVar, dsDefault, 0, true, false, null) ;
                  RGZ.ErrorMask = (GxErrorMask)33 ;
                  RGZ.ExecuteStmt() ;
                  RGZ.Drop();
               }
               catch ( Exception )
               {
                  try
                  {
                     cVar = " DROP FUNCTION gam.LoginTmp CASCADE " ;
                     RGZ = new GxCommand(dsDefault.Db, cVar, dsDefault, 0, true, false, null) ;
                     RGZ.ErrorMask = (GxErrorMask)36 ;
                     RGZ.ExecuteStmt() ;
                     RGZ.Drop();
                  }
                  catch ( Exception )
                  {
                  }
               }
            }
            cVar = " CREATE TABLE gam.LoginTmp (LoginTmpTokenState CHAR(60) NOT NULL , LoginTmpDateTime timestamp without time zone NOT NULL , LoginTmpData VARCHAR(5000) NOT NULL , PRIMARY KEY(LoginTmpTokenState))  " ;
            RGZ = new GxCommand(dsDefault.Db, cVar, dsDefault, 0, true, false, null) ;
            RGZ.ErrorMask = (GxErrorMask)33 ;
            RGZ.ExecuteStmt() ;
            RGZ.Drop();
         }
      }

      /// <summary>
      /// Builds two indexes on gam."User", each handled on its own: try CREATE INDEX; if it throws,
      /// drop the index by name and create it again. The DROP is not guarded, so if it fails the
      /// exception leaves the method before the recreate.
      /// </summary>
      public void ReorganizeUser( )
      {
         string cVar ;
         try
         {
            // "User" is quoted because USER is a reserved word in PostgreSQL; the quotes also make
            // the name match case-sensitively.
            cVar = " CREATE INDEX UEMAIL ON gam.\"User\" (UserEMail ) " ;
            RGZ = new GxCommand(dsDefault.Db, cVar, dsDefault, 0, true, false, null) ;
            RGZ.ErrorMask = (GxErrorMask)33 ;
            RGZ.ExecuteStmt() ;
            RGZ.Drop();
         }
         catch ( Exception )
         {
            cVar = " DROP INDEX gam.UEMAIL " ;
            RGZ = new GxCommand(dsDefault.Db, cVar, dsDefault, 0, true, false, null) ;
            RGZ.ErrorMask = (GxErrorMask)36 ;
            RGZ.ExecuteStmt() ;
            RGZ.Drop();
            cVar = " CREATE INDEX UEMAIL ON gam.\"User\" (UserEMail ) " ;
            RGZ = new GxCommand(dsDefault.Db, cVar, dsDefault, 0, true, false, null) ;
            RGZ.ErrorMask = (GxErrorMask)33 ;
            RGZ.ExecuteStmt() ;
            RGZ.Drop();
         }
         // Runs whether the first index was created directly or through the drop-and-recreate
         // path.
         try
         {
            cVar = " CREATE INDEX UACTIVATIONKEY ON gam.\"User\" (UserActKey ) " ;
            RGZ = new GxCommand(dsDefault.Db, cVar, dsDefault, 0, true, false, null) ;
            RGZ.ErrorMask = (GxErrorMask)33 ;
            RGZ.ExecuteStmt() ;
            RGZ.Drop();
         }
         catch ( Exception )
         {
            cVar = " DROP INDEX gam.UACTIVATIONKEY " ;
            RGZ = new GxCommand(dsDefault.Db, cVar, dsDefault, 0, true, false, null) ;
            RGZ.ErrorMask = (GxErrorMask)36 ;
            RGZ.ExecuteStmt() ;
            RGZ.Drop();
            cVar = " CREATE INDEX UACTIVATIONKEY ON gam.\"User\" (UserActKey ) " ;
            RGZ = new GxCommand(dsDefault.Db, cVar, dsDefault, 0, true, false, null) ;
            RGZ.ErrorMask = (GxErrorMask)33 ;
            RGZ.ExecuteStmt() ;
            RGZ.Drop();
         }
      }

      /// <summary>
      /// Skipped in resume mode. Each count runs as execute, copy element 0, close, print, in the
      /// order AppMenuOption, UserAtt, User. For example, if gam.UserAtt has 250 rows, cursor 1
      /// puts 250 in P00023_AUserAttCount[0], and "UserAtt" is printed with 250.
      /// </summary>
      void TablesCount( )
      {
         if ( ! IsResumeMode( ) )
         {
            pr_default.execute(0);
            AppMenuOptionCount = P00012_AAppMenuOptionCount[0] ;
            pr_default.close(0);
            PrintRecordCount("AppMenuOption", AppMenuOptionCount);
            pr_default.execute(1);
            UserAttCount = P00023_AUserAttCount[0] ;
            pr_default.close(1);
            PrintRecordCount("UserAtt", UserAttCount);
            pr_default.execute(2);
            UserCount = P00034_AUserCount[0] ;
            pr_default.close(2);
            PrintRecordCount("User", UserCount);
         }
      }

      /// <summary>
      /// Returns true without any query when MustRunCheck says no check is needed. Otherwise it
      /// tests the two added columns, then the three new tables, and stops at the first hit. For
      /// example, if UserAttToken already exists but AppMnuOptResource does not, the second branch
      /// records GXM_column_exist with "UserAttToken" and "UserAtt" and returns false, and no table
      /// is checked. The changed column type and the indexes are not checked.
      /// </summary>
      bool PreviousCheck( )
      {
         if ( ! MustRunCheck( ) )
         {
            return true ;
         }
         else
         {
            sSchemaVar = "gam" ;
            if ( ColumnExist( "AppMenuOption", sSchemaVar, "AppMnuOptResource") )
            {
               SetCheckError( GXResourceManager.GetMessage("GXM_column_exist", new   object[]  {"AppMnuOptResource", "AppMenuOption"}) );
               return false ;
            }
            else if ( ColumnExist( "UserAtt", sSchemaVar, "UserAttToken") )
            {
               SetCheckError( GXResourceManager.GetMessage("GXM_column_exist", new   object[]  {"UserAttToken", "UserAtt"}) );
               return false ;
            }
            else if ( tableexist( "UserRepositoryProp", sSchemaVar) )
            {
               SetCheckError( GXResourceManager.GetMessage("GXM_table_exist", new   object[]  {"UserRepositoryProp"}) );
               return false ;
            }
            else if ( tableexist( "SessionLog", sSchemaVar) )
            {
               SetCheckError( GXResourceManager.GetMessage("GXM_table_exist", new   object[]  {"SessionLog"}) );
               return false ;
            }
            else if ( tableexist( "LoginTmp", sSchemaVar) )
            {
               SetCheckError( GXResourceManager.GetMessage("GXM_table_exist", new   object[]  {"LoginTmp"}) );
               return false ;
            }
            return true ;
         }
      }

      /// <summary>
      /// Returns true if any row matches in pg_tables or in pg_views, so a view with the name
      /// counts as well. Both cursors always run. Names are lower-cased in SQL, so
      /// tableexist("LoginTmp", "gam") matches the catalog entry logintmp, which the unquoted
      /// CREATE TABLE produces.
      /// </summary>
      bool tableexist( string sTableName ,
                       string sMySchemaName )
      {
         bool returnvalue ;
         returnvalue = false;
         pr_default.execute(3, new Object[] {sTableName, sMySchemaName});
         // Reads rows until the cursor status is 101; any row read sets the result to true.
         while ( (pr_default.getStatus(3) != 101) )
         {
            tablename = P00045_Atablename[0] ;
            ntablename = P00045_ntablename[0] ;
            schemaname = P00045_Aschemaname[0] ;
            nschemaname = P00045_nschemaname[0] ;
            returnvalue = true;
            pr_default.readNext(3);
         }
         // The cursor is closed before the next one runs, so cursors 3 and 4 are never open
         // together.
         pr_default.close(3);
         pr_default.execute(4, new Object[] {sTableName, sMySchemaName});
         while ( (pr_default.getStatus(4) != 101) )
         {
            tablename = P00056_Atablename[0] ;
            ntablename = P00056_ntablename[0] ;
            schemaname = P00056_Aschemaname[0] ;
            nschemaname = P00056_nschemaname[0] ;
            returnvalue = true;
            pr_default.readNext(4);
         }
         pr_default.close(4);
         return returnvalue ;
      }

      /// <summary>
      /// Cursor 5 joins pg_tables, pg_namespace, pg_class and pg_attribute to find a live column of
      /// a real table. Columns marked attisdropped are ignored, and views never match. For example,
      /// ColumnExist("UserAtt", "gam", "UserAttToken") looks for useratt, gam and userattoken.
      /// </summary>
      bool ColumnExist( string sTableName ,
                        string sMySchemaName ,
                        string sMyColumnName )
      {
         bool returnvalue ;
         returnvalue = false;
         pr_default.execute(5, new Object[] {sTableName, sMySchemaName, sMyColumnName});
         while ( (pr_default.getStatus(5) != 101) )
         {
            tablename = P00067_Atablename[0] ;
            ntablename = P00067_ntablename[0] ;
            schemaname = P00067_Aschemaname[0] ;
            nschemaname = P00067_nschemaname[0] ;
            columnname = P00067_Acolumnname[0] ;
            ncolumnname = P00067_ncolumnname[0] ;
            attrelid = P00067_Aattrelid[0] ;
            nattrelid = P00067_nattrelid[0] ;
            oid = P00067_Aoid[0] ;
            noid = P00067_noid[0] ;
            relname = P00067_Arelname[0] ;
            nrelname = P00067_nrelname[0] ;
            returnvalue = true;
            pr_default.readNext(5);
         }
         pr_default.close(5);
         return returnvalue ;
      }

      /// <summary>
      /// Block ids 1 to 6 pair with the message ids set in SetPrecedencetables. Each string names
      /// one of the public methods above, so renaming a method means changing its string here too.
      /// </summary>
      void ExecuteOnlyTablesReorganization( )
      {
         ReorgExecute.RegisterBlockForSubmit( 1, "ReorganizeAppMenuOption" , new Object[]{ });
         ReorgExecute.RegisterBlockForSubmit( 2, "ReorganizeUserAtt" , new Object[]{ });
         ReorgExecute.RegisterBlockForSubmit( 3, "CreateUserRepositoryProp" , new Object[]{ });
         ReorgExecute.RegisterBlockForSubmit( 4, "CreateSessionLog" , new Object[]{ });
         ReorgExecute.RegisterBlockForSubmit( 5, "CreateLoginTmp" , new Object[]{ });
         ReorgExecute.RegisterBlockForSubmit( 6, "ReorganizeUser" , new Object[]{ });
      }

      void ExecuteOnlyRisReorganization( )
      {
      }

      /// <summary>
      /// All blocks must be registered before SubmitAll runs.
      /// </summary>
      void ExecuteTablesReorganization( )
      {
         ExecuteOnlyTablesReorganization();
         ExecuteOnlyRisReorganization();
         ReorgExecute.SubmitAll( );
      }

      void SetPrecedence( )
      {
         SetPrecedencetables();
         SetPrecedenceris();
      }

      /// <summary>
      /// "GXM_fileupdate" is used for tables that are changed and "GXM_filecrea" for tables that
      /// are created, each keyed by the same id as its block.
      /// </summary>
      void SetPrecedencetables( )
      {
         SetMsg( 1,GXResourceManager.GetMessage("GXM_fileupdate", new   object[]  {"AppMenuOption", ""}) );
         SetMsg( 2,GXResourceManager.GetMessage("GXM_fileupdate", new   object[]  {"UserAtt", ""}) );
         SetMsg( 3,GXResourceManager.GetMessage("GXM_filecrea", new   object[]  {"UserRepositoryProp", ""}) );
         SetMsg( 4,GXResourceManager.GetMessage("GXM_filecrea", new   object[]  {"SessionLog", ""}) );
         SetMsg( 5,GXResourceManager.GetMessage("GXM_filecrea", new   object[]  {"LoginTmp", ""}) );
         SetMsg( 6,GXResourceManager.GetMessage("GXM_fileupdate", new   object[]  {"User", ""}) );
      }

      void SetPrecedenceris( )
      {
      }

      void ExecuteReorganization( )
      {
         // Counts are printed before any change. When PrintOnlyRecordCount is true, the run ends
         // after the counts and no block is registered.
         if ( ( ErrCode == 0 ) )
         {
            TablesCount();
            if ( ! PrintOnlyRecordCount( ) )
            {
               FirstActions();
               SetPrecedence();
               ExecuteTablesReorganization();
            }
         }
      }

      public void UtilsCleanup( )
      {
         cleanup();
      }

      /// <summary>
      /// Closes cursors through CloseOpenCursors, which has no body in this class.
      /// </summary>
      public override void cleanup( )
      {
         CloseOpenCursors();
      }

      protected void CloseOpenCursors( )
      {
      }

      /// <summary>
      /// Resets the working fields and allocates every result buffer before pr_default is built.
      /// The reads in TablesCount, tableexist and ColumnExist rely on the provider filling these
      /// same array objects, so an array reassigned after this point would no longer receive
      /// results.
      /// </summary>
      public override void initialize( )
      {
         scmdbuf = "" ;
         P00012_AAppMenuOptionCount = new int[1] ;
         P00023_AUserAttCount = new int[1] ;
         P00034_AUserCount = new int[1] ;
         sSchemaVar = "" ;
         sTableName = "" ;
         sMySchemaName = "" ;
         tablename = "" ;
         ntablename = false ;
         schemaname = "" ;
         nschemaname = false ;
         P00045_Atablename = new string[] {""} ;
         P00045_ntablename = new bool[] {false} ;
         P00045_Aschemaname = new string[] {""} ;
         P00045_nschemaname = new bool[] {false} ;
         P00056_Atablename = new string[] {""} ;
         P00056_ntablename = new bool[] {false} ;
         P00056_Aschemaname = new string[] {""} ;
         P00056_nschemaname = new bool[] {false} ;
         sMyColumnName = "" ;
         columnname = "" ;
         ncolumnname = false ;
         attrelid = "" ;
         nattrelid = false ;
         oid = "" ;
         noid = false ;
         relname = "" ;
         nrelname = false ;
         P00067_Atablename = new string[] {""} ;
         P00067_ntablename = new bool[] {false} ;
         P00067_Aschemaname = new string[] {""} ;
         P00067_nschemaname = new bool[] {false} ;
         P00067_Acolumnname = new string[] {""} ;
         P00067_ncolumnname = new bool[] {false} ;
         P00067_Aattrelid = new string[] {""} ;
         P00067_nattrelid = new bool[] {false} ;
         P00067_Aoid = new string[] {""} ;
         P00067_noid = new bool[] {false} ;
         P00067_Arelname = new string[] {""} ;
         P00067_nrelname = new bool[] {false} ;
         // The buffer groups are listed in cursor-number order, 0 to 5, matching the SQL order in
         // reorg__default.
         pr_default = new DataStoreProvider(context, new reorg__default(),
            new Object[][] {
                new Object[] {
               P00012_AAppMenuOptionCount
               }
               , new Object[] {
               P00023_AUserAttCount
               }
               , new Object[] {
               P00034_AUserCount
               }
               , new Object[] {
               P00045_Atablename, P00045_Aschemaname
               }
               , new Object[] {
               P00056_Atablename, P00056_Aschemaname
               }
               , new Object[] {
               P00067_Atablename, P00067_Aschemaname, P00067_Acolumnname, P00067_Aattrelid, P00067_Aoid, P00067_Arelname
               }
            }
         );
      }

   }

   /// <summary>
   /// Supplies the SQL for pr_default's cursors, in the order of their cursor numbers.
   /// </summary>
   public class reorg__default : IDataStoreHelper
   {
      public string[] getCursors( )
      {
         // Entries 0 to 2 count rows, 3 and 4 look up a table or a view by name, and 5 looks up
         // one column. Parameters $1 to $3 take the values of the Object array passed to execute,
         // in order.
         return new string[] {
            "SELECT COUNT(*) FROM gam.AppMenuOption",
            "SELECT COUNT(*) FROM gam.UserAtt",
            "SELECT COUNT(*) FROM gam.\"User\"",
            "SELECT tablename, schemaname FROM pg_tables WHERE tablename = lower($1) AND schemaname = lower($2)",
            "SELECT viewname, schemaname FROM pg_views WHERE viewname = lower($1) AND schemaname = lower($2)",
            "SELECT T.tablename, T.schemaname, A.attname, A.attrelid, C.oid, C.relname FROM pg_tables T, pg_namespace N, pg_class C, pg_attribute A WHERE T.tablename = lower($1) AND T.schemaname = lower($2) AND A.attname = lower($3) AND N.nspname = T.schemaname AND C.relnamespace = N.oid AND C.relname = T.tablename AND A.attrelid = C.oid AND NOT A.attisdropped"
         } ;
      }

   }

}
