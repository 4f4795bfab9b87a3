-- Stand-in for the gam schema as 4.02 leaves it, which this program does not make: the tables that
-- reorg.cs names, with only the columns that it names, and a key for UserAtt, which has none.
-- Loading it drops the gam schema first.
DROP SCHEMA IF EXISTS gam CASCADE ;
CREATE SCHEMA gam ;
CREATE TABLE gam.AppMenuOption (AppMnuOptRelPrmPar VARCHAR(1024)) ;
CREATE TABLE gam.UserAtt (UserAttId integer NOT NULL , PRIMARY KEY(UserAttId)) ;
CREATE TABLE gam."User" (UserEMail VARCHAR(100) , UserActKey CHAR(40)) ;
