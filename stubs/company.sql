-- Stand-in for the ERP client's company database (loaded into PostgreSQL): the client's own tables that the
-- jobs read, with a few demo rows, and the HANA built-ins that the code's SQL uses and PostgreSQL lacks.
-- Client tables are named in upper case as HANA stores them; a lower-case view of each serves unquoted SQL
-- (HANA folds unquoted names to upper case, PostgreSQL to lower case).

-- Users (OUSR)
CREATE TABLE "OUSR" (
    "USERID" smallint PRIMARY KEY,
    "USER_CODE" varchar(25) NOT NULL UNIQUE,
    "U_NAME" varchar(155),
    "SUPERUSER" char(1) DEFAULT 'N',
    "Locked" char(1) DEFAULT 'N',
    "GROUPS" integer DEFAULT 0,
    "Department" smallint DEFAULT -2,
    "E_Mail" varchar(100)
);
CREATE VIEW ousr AS SELECT "USERID" AS userid, "USER_CODE" AS user_code, "U_NAME" AS u_name, "SUPERUSER" AS superuser,
    "Locked" AS locked, "GROUPS" AS groups, "Department" AS department, "E_Mail" AS e_mail FROM "OUSR";
INSERT INTO "OUSR" VALUES (1, 'manager', 'Manager', 'Y', 'N', 0, -2, 'manager@example.com');
INSERT INTO "OUSR" VALUES (2, 'b1user', 'Anna Muster', 'N', 'N', 0, -2, 'anna@example.com');
INSERT INTO "OUSR" VALUES (3, 'olduser', 'Former Employee', 'N', 'Y', 0, -2, NULL);

-- Company details (OADM) and installation (CINF)
CREATE TABLE "OADM" (
    "CompnyName" varchar(100),
    "CompnyAddr" varchar(254),
    "Country" varchar(3),
    "MainCurncy" varchar(3),
    "SysCurrncy" varchar(3),
    "DateFormat" char(1),
    "DateSep" char(1),
    "DecSep" char(1),
    "ThousSep" char(1)
);
CREATE VIEW oadm AS SELECT "CompnyName" AS compnyname, "CompnyAddr" AS compnyaddr, "Country" AS country, "MainCurncy" AS maincurncy,
    "SysCurrncy" AS syscurrncy, "DateFormat" AS dateformat, "DateSep" AS datesep, "DecSep" AS decsep, "ThousSep" AS thoussep FROM "OADM";
INSERT INTO "OADM" VALUES ('Demo AG', 'Bahnhofstrasse 1, 8000 Zürich', 'CH', 'CHF', 'CHF', '3', '.', '.', '''');

CREATE TABLE "CINF" (
    "Version" integer,
    "InstallNo" varchar(20),
    "LawsSet" varchar(2)
);
CREATE VIEW cinf AS SELECT "Version" AS version, "InstallNo" AS installno, "LawsSet" AS lawsset FROM "CINF";
INSERT INTO "CINF" VALUES (1000190, '0020123456', 'CH');

-- User tables (OUTB) and user fields (CUFD), written by the DI API stand-in
CREATE TABLE "OUTB" (
    "TableName" varchar(19) PRIMARY KEY,
    "Descr" varchar(30),
    "ObjectType" integer
);
CREATE VIEW outb AS SELECT "TableName" AS tablename, "Descr" AS descr, "ObjectType" AS objecttype FROM "OUTB";
CREATE TABLE "CUFD" (
    "TableID" varchar(20) NOT NULL,
    "FieldID" integer NOT NULL,
    "AliasID" varchar(18) NOT NULL,
    "Descr" varchar(30),
    "TypeID" char(1),
    "EditType" char(1),
    "EditSize" integer,
    "Dflt" varchar(254),
    PRIMARY KEY ("TableID", "FieldID")
);
CREATE VIEW cufd AS SELECT "TableID" AS tableid, "FieldID" AS fieldid, "AliasID" AS aliasid, "Descr" AS descr, "TypeID" AS typeid,
    "EditType" AS edittype, "EditSize" AS editsize, "Dflt" AS dflt FROM "CUFD";

-- The client's hook for add-on checks on every business transaction (empty as the client ships it)
CREATE PROCEDURE sbo_sp_transactionnotification(object_type varchar, transaction_type varchar, num_of_cols_in_key integer,
    list_of_key_cols_tab_del varchar, list_of_cols_val_tab_del varchar)
LANGUAGE plpgsql AS $$
BEGIN
END;
$$;

-- HANA built-ins the code's SQL uses
CREATE TABLE "DUMMY" ("DUMMY" char(1));
INSERT INTO "DUMMY" VALUES ('X');
CREATE VIEW dummy AS SELECT "DUMMY" AS dummy FROM "DUMMY";
CREATE FUNCTION ifnull(anyelement, anyelement) RETURNS anyelement LANGUAGE sql IMMUTABLE AS 'SELECT COALESCE($1, $2)';
CREATE FUNCTION to_nvarchar(anyelement) RETURNS varchar LANGUAGE sql IMMUTABLE AS 'SELECT CAST($1 AS varchar)';
CREATE FUNCTION to_int(text) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT CAST($1 AS integer)';

-- User authorizations of add-on forms (OUPT: permission, UPT1: its form types), written by the DI API stand-in
CREATE TABLE "OUPT" (
    "PermId" varchar(20) PRIMARY KEY,
    "Name" varchar(100),
    "ParentID" varchar(20),
    "Options" integer
);
CREATE VIEW oupt AS SELECT "PermId" AS permid, "Name" AS name, "ParentID" AS parentid, "Options" AS options FROM "OUPT";
CREATE TABLE "UPT1" (
    "PermId" varchar(20) NOT NULL,
    "LineNum" integer NOT NULL,
    "FormId" varchar(20),
    PRIMARY KEY ("PermId", "LineNum")
);
CREATE VIEW upt1 AS SELECT "PermId" AS permid, "LineNum" AS linenum, "FormId" AS formid FROM "UPT1";
