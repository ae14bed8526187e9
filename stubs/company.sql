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
    "Locked" AS locked, "GROUPS" AS groups, "Department" AS department, "E_Mail" AS e_mail, "USERID", "USER_CODE", "U_NAME" FROM "OUSR";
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
    "ThousSep" char(1),
    "CurOnRight" char(1) DEFAULT 'N'
);
CREATE VIEW oadm AS SELECT "CompnyName" AS compnyname, "CompnyAddr" AS compnyaddr, "Country" AS country, "MainCurncy" AS maincurncy,
    "SysCurrncy" AS syscurrncy, "DateFormat" AS dateformat, "DateSep" AS datesep, "DecSep" AS decsep, "ThousSep" AS thoussep,
    "DecSep", "ThousSep", "CurOnRight" FROM "OADM";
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
    "TableName" varchar(30) PRIMARY KEY,
    "Descr" varchar(30),
    "ObjectType" varchar(1),
    "UsedInObj" varchar(20),
    "TblNum" integer
);
-- (also under the client's spelling, for T-SQL that names the table unquoted and its columns in brackets)
CREATE VIEW outb AS SELECT "TableName" AS tablename, "Descr" AS descr, "ObjectType" AS objecttype, "UsedInObj" AS usedinobj,
    "TableName", "Descr", "ObjectType", "UsedInObj" FROM "OUTB";
CREATE TABLE "CUFD" (
    "TableID" varchar(30) NOT NULL,
    "FieldID" smallint NOT NULL,
    "AliasID" varchar(18) NOT NULL,
    "Descr" varchar(30),
    "TypeID" char(1),
    "EditType" char(1),
    "EditSize" smallint,
    "Dflt" varchar(254),
    "NotNull" char(1) DEFAULT 'N',
    PRIMARY KEY ("TableID", "FieldID")
);
CREATE TABLE "UFD1" ("TableID" varchar(50), "FieldID" smallint, "IndexID" smallint, "FldValue" varchar(254), "Descr" varchar(254), "FldDate" timestamp, PRIMARY KEY ("TableID", "FieldID", "IndexID"));
CREATE VIEW cufd AS SELECT "TableID" AS tableid, "FieldID" AS fieldid, "AliasID" AS aliasid, "Descr" AS descr, "TypeID" AS typeid,
    "EditType" AS edittype, "EditSize" AS editsize, "Dflt" AS dflt, "NotNull" AS notnull FROM "CUFD";

-- The client's hook for add-on checks on every business transaction (empty as the client ships it)
CREATE PROCEDURE sbo_sp_transactionnotification(object_type varchar, transaction_type varchar, num_of_cols_in_key integer,
    list_of_key_cols_tab_del varchar, list_of_cols_val_tab_del varchar)
LANGUAGE plpgsql AS $$
BEGIN
END;
$$;

-- HANA's system views SYS.OBJECTS / SYS.COLUMNS / SYS.DATA_TYPES over the company's tables (schema = the company
-- database), as the code's HANA branches read them
CREATE SCHEMA sys;
CREATE VIEW sys.objects AS SELECT CAST(current_database() AS varchar) AS schema_name, CAST(c.relname AS varchar) AS object_name,
    CAST('TABLE' AS varchar) AS object_type, CAST(c.oid AS bigint) AS object_oid
    FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace WHERE n.nspname = 'public' AND c.relkind = 'r';
CREATE VIEW sys.columns AS SELECT CAST(current_database() AS varchar) AS schema_name, CAST(c.oid AS bigint) AS table_oid,
    CAST(c.relname AS varchar) AS table_name, CAST(a.attname AS varchar) AS column_name, CAST(a.attnum AS integer) AS position,
    CAST(a.atttypid AS integer) AS data_type_id
    FROM pg_attribute a JOIN pg_class c ON c.oid = a.attrelid JOIN pg_namespace n ON n.oid = c.relnamespace
    WHERE n.nspname = 'public' AND c.relkind = 'r' AND a.attnum > 0 AND NOT a.attisdropped;
CREATE VIEW sys.data_types AS SELECT CAST(oid AS integer) AS type_id, CAST(upper(typname) AS varchar) AS type_name FROM pg_type;

-- HANA built-ins the code's SQL uses
CREATE TABLE "DUMMY" ("DUMMY" char(1));
INSERT INTO "DUMMY" VALUES ('X');
CREATE VIEW dummy AS SELECT "DUMMY" AS dummy FROM "DUMMY";
CREATE FUNCTION ifnull(anyelement, anyelement) RETURNS anyelement LANGUAGE sql IMMUTABLE AS 'SELECT COALESCE($1, $2)';
-- HANA's IFNULL also takes a decimal with an integer (e.g. IFNULL(MAX(amount), 0))
CREATE FUNCTION ifnull(numeric, integer) RETURNS numeric LANGUAGE sql IMMUTABLE AS 'SELECT COALESCE($1, $2)';
-- HANA's IFNULL keeps the first argument's type and converts the second (e.g. IFNULL(TblNum, -1) stays an integer,
-- IFNULL(ObjectType, 0) on a text column gives text)
CREATE FUNCTION ifnull(varchar, varchar) RETURNS varchar LANGUAGE sql IMMUTABLE AS 'SELECT COALESCE($1, $2)';
CREATE FUNCTION ifnull(varchar, integer) RETURNS varchar LANGUAGE sql IMMUTABLE AS 'SELECT COALESCE($1, CAST($2 AS varchar))';
CREATE FUNCTION ifnull(integer, integer) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT COALESCE($1, $2)';
CREATE FUNCTION ifnull(smallint, integer) RETURNS smallint LANGUAGE sql IMMUTABLE AS 'SELECT CAST(COALESCE($1, $2) AS smallint)';
-- a date column with the current time (IFNULL("U_T_StartDate", CURRENT_TIMESTAMP)); ADD_SECONDS; LEFT of a time (LEFT(CURRENT_TIME, 5) = 'HH:MM')
CREATE FUNCTION ifnull(timestamp, timestamptz) RETURNS timestamp LANGUAGE sql STABLE AS 'SELECT COALESCE($1, CAST($2 AS timestamp))';
CREATE FUNCTION add_seconds(timestamptz, numeric) RETURNS timestamptz LANGUAGE sql IMMUTABLE AS 'SELECT $1 + $2 * interval ''1 second''';
CREATE FUNCTION "left"(timetz, integer) RETURNS text LANGUAGE sql IMMUTABLE AS 'SELECT left(CAST($1 AS text), $2)';
-- HANA compares a string column with a number (e.g. "U_GroupMask" = 9)
CREATE FUNCTION text_eq_integer(text, integer) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT $1 = CAST($2 AS text)';
CREATE OPERATOR = (LEFTARG = text, RIGHTARG = integer, FUNCTION = text_eq_integer);
CREATE FUNCTION text_ne_integer(text, integer) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT $1 <> CAST($2 AS text)';
CREATE OPERATOR <> (LEFTARG = text, RIGHTARG = integer, FUNCTION = text_ne_integer);
CREATE FUNCTION to_nvarchar(anyelement) RETURNS varchar LANGUAGE sql IMMUTABLE AS 'SELECT CAST($1 AS varchar)';
CREATE FUNCTION to_int(text) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT CAST($1 AS integer)';

-- User authorizations of add-on forms (OUPT: permission, UPT1: its form types), written by the DI API stand-in
CREATE TABLE "OUPT" (
    "PermId" varchar(20) PRIMARY KEY,
    "Name" varchar(100),
    "ParentID" varchar(20),
    "Options" integer,
    "AbsId" varchar(20) GENERATED ALWAYS AS ("PermId") STORED
);
CREATE VIEW oupt AS SELECT "PermId" AS permid, "Name" AS name, "ParentID" AS parentid, "Options" AS options FROM "OUPT";
CREATE TABLE "UPT1" (
    "PermId" varchar(20) NOT NULL,
    "LineNum" integer NOT NULL,
    "FormId" varchar(20),
    PRIMARY KEY ("PermId", "LineNum")
);
CREATE VIEW upt1 AS SELECT "PermId" AS permid, "LineNum" AS linenum, "FormId" AS formid FROM "UPT1";

-- User-defined objects (OUDO) with their child tables (UDO1) and find columns (UDO2), written by the DI
-- stand-in's UserObjectsMD
CREATE TABLE "OUDO" (
    "Code" varchar(30) PRIMARY KEY,
    "Name" varchar(100),
    "TableName" varchar(30),
    "ObjectType" integer,
    "CanDelete" char(1),
    "CanFind" char(1),
    "CanDefForm" char(1) DEFAULT 'N'
);
CREATE TABLE "UDO1" ("Code" varchar(30), "SonNum" integer, "TableName" varchar(30), PRIMARY KEY ("Code", "SonNum"));
CREATE TABLE "UDO2" ("Code" varchar(30), "ColumnNumber" integer, "ColAlias" varchar(20), PRIMARY KEY ("Code", "ColumnNumber"));
CREATE TABLE "UDO3" ("Code" varchar(30), "ColumnNumber" integer, "SonNum" integer, "ColAlias" varchar(20), "ColumnDesc" varchar(100), PRIMARY KEY ("Code", "ColumnNumber"));

-- Users' system permissions (USR3), read by SBObob.GetSystemPermission: 0 none, 1 read-only, 2 full;
-- superusers have full permission on everything
CREATE TABLE "USR3" (
    "UserLink" smallint NOT NULL,
    "PermId" varchar(20) NOT NULL,
    "Permission" char(1),
    PRIMARY KEY ("UserLink", "PermId")
);
CREATE VIEW usr3 AS SELECT "UserLink" AS userlink, "PermId" AS permid, "Permission" AS permission FROM "USR3";
INSERT INTO "USR3" VALUES (2, '70', '1');
INSERT INTO "USR3" VALUES (2, '16', '0');

-- Accounting (009/010): chart of accounts (OACT), journal entries (OJDT/JDT1), journal vouchers (OBTD
-- batch, OBTF/BTF1 its entries, written by the DI stand-in's JournalVouchers), distribution rules (OOCR),
-- projects (OPRJ), VAT groups (OVTG/VTG1), currencies and rates (OCRN/ORTT), budgets (OBGT)
CREATE TABLE "OACT" (
    "AcctCode" varchar(15) PRIMARY KEY,
    "AcctName" varchar(100),
    "CurrTotal" numeric(19,6) DEFAULT 0,
    "Postable" char(1) DEFAULT 'Y',
    "FatherNum" varchar(15),
    "Levels" smallint,
    "GroupMask" smallint,
    "ActCurr" varchar(3) DEFAULT 'CHF',
    "FrozenFor" char(1) DEFAULT 'N',
    "ActType" char(1) DEFAULT 'N'
);
INSERT INTO "OACT" VALUES ('1', 'Aktiven', 0, 'N', NULL, 1, 1, 'CHF', 'N', 'N');
INSERT INTO "OACT" VALUES ('1000', 'Kasse', 1500, 'Y', '1', 2, 1, 'CHF', 'N', 'N');
INSERT INTO "OACT" VALUES ('1020', 'Bank', 25000, 'Y', '1', 2, 1, 'CHF', 'N', 'N');
INSERT INTO "OACT" VALUES ('1100', 'Forderungen aus Lieferungen und Leistungen', 8600, 'Y', '1', 2, 1, 'CHF', 'N', 'N');
INSERT INTO "OACT" VALUES ('2', 'Passiven', 0, 'N', NULL, 1, 2, 'CHF', 'N', 'N');
INSERT INTO "OACT" VALUES ('2000', 'Verbindlichkeiten aus Lieferungen und Leistungen', -4300, 'Y', '2', 2, 2, 'CHF', 'N', 'N');
INSERT INTO "OACT" VALUES ('2200', 'Geschuldete MWST', -600, 'Y', '2', 2, 2, 'CHF', 'N', 'N');
INSERT INTO "OACT" VALUES ('2800', 'Eigenkapital', -20000, 'Y', '2', 2, 3, 'CHF', 'N', 'N');
INSERT INTO "OACT" VALUES ('3', 'Ertrag', 0, 'N', NULL, 1, 4, 'CHF', 'N', 'I');
INSERT INTO "OACT" VALUES ('3200', 'Handelserlöse', -16000, 'Y', '3', 2, 4, 'CHF', 'N', 'I');
INSERT INTO "OACT" VALUES ('4', 'Aufwand', 0, 'N', NULL, 1, 5, 'CHF', 'N', 'E');
INSERT INTO "OACT" VALUES ('4200', 'Handelswarenaufwand', 6800, 'Y', '4', 2, 5, 'CHF', 'N', 'E');
INSERT INTO "OACT" VALUES ('6000', 'Raumaufwand', 3000, 'Y', '4', 2, 6, 'CHF', 'N', 'E');
INSERT INTO "OACT" VALUES ('6500', 'Verwaltungsaufwand', 0, 'Y', '4', 2, 6, 'CHF', 'Y', 'E');

CREATE TABLE "OJDT" (
    "TransId" integer PRIMARY KEY,
    "BatchNum" integer,
    "TransType" varchar(20) DEFAULT '30',
    "RefDate" date,
    "DueDate" date,
    "TaxDate" date,
    "Memo" varchar(50),
    "Ref1" varchar(100),
    "Ref2" varchar(100),
    "Ref3" varchar(27),
    "AutoVAT" char(1) DEFAULT 'N',
    "AutoStorno" char(1) DEFAULT 'N',
    "StornoDate" date,
    "LocTotal" numeric(19,6),
    "UserSign" smallint
);
CREATE TABLE "JDT1" (
    "TransId" integer NOT NULL,
    "Line_ID" integer NOT NULL,
    "Account" varchar(15),
    "ShortName" varchar(15),
    "Debit" numeric(19,6) DEFAULT 0,
    "Credit" numeric(19,6) DEFAULT 0,
    "FCCurrency" varchar(3),
    "FCDebit" numeric(19,6) DEFAULT 0,
    "FCCredit" numeric(19,6) DEFAULT 0,
    "LineMemo" varchar(50),
    "RefDate" date,
    "DueDate" date,
    "ProfitCode" varchar(8),
    "OcrCode2" varchar(8),
    "OcrCode3" varchar(8),
    "OcrCode4" varchar(8),
    "OcrCode5" varchar(8),
    "Project" varchar(20),
    "VatGroup" varchar(8),
    "Ref1" varchar(100),
    "Ref2" varchar(100),
    "Ref3Line" varchar(27),
    "BPLId" integer,
    PRIMARY KEY ("TransId", "Line_ID")
);
INSERT INTO "OJDT" VALUES (1, NULL, '30', '2026-01-05', '2026-01-05', '2026-01-05', 'Eröffnung', 'EB', NULL, NULL, 'N', 'N', NULL, 26500, 1);
INSERT INTO "JDT1" ("TransId", "Line_ID", "Account", "ShortName", "Debit", "Credit", "LineMemo", "RefDate", "DueDate") VALUES
    (1, 0, '1000', '1000', 1500, 0, 'Eröffnung', '2026-01-05', '2026-01-05'),
    (1, 1, '1020', '1020', 25000, 0, 'Eröffnung', '2026-01-05', '2026-01-05'),
    (1, 2, '2800', '2800', 0, 20000, 'Eröffnung', '2026-01-05', '2026-01-05'),
    (1, 3, '2000', 'S2000', 0, 6500, 'Eröffnung', '2026-01-05', '2026-01-05');
INSERT INTO "OJDT" VALUES (2, NULL, '13', '2026-02-10', '2026-03-12', '2026-02-10', 'Rechnung 1', '1', NULL, NULL, 'Y', 'N', NULL, 8600, 1);
INSERT INTO "JDT1" ("TransId", "Line_ID", "Account", "ShortName", "Debit", "Credit", "LineMemo", "RefDate", "DueDate", "VatGroup") VALUES
    (2, 0, '1100', 'C1000', 8600, 0, 'Rechnung 1', '2026-02-10', '2026-03-12', NULL),
    (2, 1, '3200', '3200', 0, 8000, 'Rechnung 1', '2026-02-10', '2026-03-12', 'UN81'),
    (2, 2, '2200', '2200', 0, 600, 'Rechnung 1', '2026-02-10', '2026-03-12', 'UN81');

CREATE TABLE "OBTD" (
    "BatchNum" integer PRIMARY KEY,
    "Status" char(1) DEFAULT 'O',
    "NumOfTrans" integer,
    "DateID" date,
    "UserSign" smallint
);
CREATE TABLE "OBTF" (
    "BatchNum" integer NOT NULL,
    "TransId" integer NOT NULL,
    "RefDate" date,
    "DueDate" date,
    "Memo" varchar(50),
    "Ref1" varchar(100),
    "Ref2" varchar(100),
    "Ref3" varchar(27),
    "AutoVAT" char(1) DEFAULT 'N',
    "AutoStorno" char(1) DEFAULT 'N',
    "StornoDate" date,
    PRIMARY KEY ("BatchNum", "TransId")
);
CREATE TABLE "BTF1" (
    "BatchNum" integer NOT NULL,
    "TransId" integer NOT NULL,
    "Line_ID" integer NOT NULL,
    "Account" varchar(15),
    "ShortName" varchar(15),
    "Debit" numeric(19,6) DEFAULT 0,
    "Credit" numeric(19,6) DEFAULT 0,
    "FCCurrency" varchar(3),
    "FCDebit" numeric(19,6) DEFAULT 0,
    "FCCredit" numeric(19,6) DEFAULT 0,
    "LineMemo" varchar(50),
    "RefDate" date,
    "ProfitCode" varchar(8),
    "OcrCode2" varchar(8),
    "OcrCode3" varchar(8),
    "OcrCode4" varchar(8),
    "OcrCode5" varchar(8),
    "Project" varchar(20),
    "VatGroup" varchar(8),
    "Ref1" varchar(100),
    "Ref2" varchar(100),
    "Ref3Line" varchar(27),
    PRIMARY KEY ("BatchNum", "TransId", "Line_ID")
);

CREATE TABLE "OOCR" (
    "OcrCode" varchar(8) PRIMARY KEY,
    "OcrName" varchar(30),
    "DimCode" smallint DEFAULT 1,
    "Active" char(1) DEFAULT 'Y'
);
INSERT INTO "OOCR" VALUES ('ADMIN', 'Administration', 1, 'Y'), ('SALES', 'Verkauf', 1, 'Y'), ('ZH', 'Region Zürich', 2, 'Y');
CREATE TABLE "OPRJ" (
    "PrjCode" varchar(20) PRIMARY KEY,
    "PrjName" varchar(100),
    "Active" char(1) DEFAULT 'Y'
);
INSERT INTO "OPRJ" VALUES ('P100', 'Website', 'Y');
CREATE TABLE "OVTG" (
    "Code" varchar(8) PRIMARY KEY,
    "Name" varchar(30),
    "Rate" numeric(19,6),
    "Category" char(1),
    "Inactive" char(1) DEFAULT 'N'
);
INSERT INTO "OVTG" VALUES ('UN81', 'Umsatzsteuer 8.1%', 8.1, 'O', 'N'), ('VM81', 'Vorsteuer 8.1%', 8.1, 'I', 'N');
CREATE TABLE "VTG1" (
    "Code" varchar(8) NOT NULL,
    "EffecDate" date NOT NULL,
    "Rate" numeric(19,6),
    PRIMARY KEY ("Code", "EffecDate")
);
INSERT INTO "VTG1" VALUES ('UN81', '2024-01-01', 8.1), ('VM81', '2024-01-01', 8.1);
CREATE TABLE "OCRN" (
    "CurrCode" varchar(3) PRIMARY KEY,
    "CurrName" varchar(20)
);
INSERT INTO "OCRN" VALUES ('CHF', 'Schweizer Franken'), ('EUR', 'Euro');
CREATE TABLE "ORTT" (
    "RateDate" date NOT NULL,
    "Currency" varchar(3) NOT NULL,
    "Rate" numeric(19,6),
    PRIMARY KEY ("RateDate", "Currency")
);
INSERT INTO "ORTT" VALUES ('2026-02-10', 'EUR', 0.94);
CREATE TABLE "OBGT" (
    "AbsId" integer PRIMARY KEY,
    "AcctCode" varchar(15),
    "FinancYear" date,
    "DebLTotal" numeric(19,6) DEFAULT 0,
    "CredLTotal" numeric(19,6) DEFAULT 0
);
INSERT INTO "OBGT" VALUES (1, '3200', '2026-01-01', 0, 60000), (2, '6000', '2026-01-01', 12000, 0);

-- Saved queries (OUQR) and query categories (OQCN), written by the DI stand-in's UserQueries/QueryCategories
CREATE TABLE "OQCN" (
    "CategoryId" integer PRIMARY KEY,
    "CatName" varchar(30),
    "PermMask" varchar(20) DEFAULT 'YYYYYYYYYYYYYYYYYYYY'
);
CREATE TABLE "OUQR" (
    "IntrnalKey" integer PRIMARY KEY,
    "QCategory" integer,
    "QName" varchar(100),
    "QString" text
);
-- unquoted OUQR / OQCN (upper case on HANA) with quoted columns, as 010's HANA queries name them
CREATE VIEW ouqr AS SELECT * FROM "OUQR";
CREATE VIEW oqcn AS SELECT * FROM "OQCN";
-- a demo query category (the client's query manager lists the queries by category)
INSERT INTO "OQCN" ("CategoryId", "CatName") VALUES (1, 'General');

-- Business partners (OCRD) with their groups (OCRG) and payment terms (OCTG), item groups (OITB), service
-- calls (OSCL): read by the accounting reports (009), the semantic layer (004) and the KPI install (009)
CREATE TABLE "OCRG" (
    "GroupCode" smallint PRIMARY KEY,
    "GroupName" varchar(20),
    "GroupType" char(1)
);
INSERT INTO "OCRG" VALUES (100, 'Kunden', 'C'), (101, 'Lieferanten', 'S');
CREATE TABLE "OCTG" (
    "GroupNum" smallint PRIMARY KEY,
    "PymntGroup" varchar(100),
    "ExtraDays" smallint
);
INSERT INTO "OCTG" VALUES (-1, 'Bar', 0), (1, '30 Tage netto', 30);
CREATE TABLE "OCRD" (
    "CardCode" varchar(15) PRIMARY KEY,
    "CardName" varchar(100),
    "CardFName" varchar(100),
    "CardType" char(1),
    "GroupCode" smallint,
    "GroupNum" smallint,
    "Balance" numeric(19,6) DEFAULT 0,
    "CreditLine" numeric(19,6) DEFAULT 0,
    "Currency" varchar(3),
    "Country" varchar(3),
    "Phone1" varchar(20),
    "E_Mail" varchar(100),
    "LangCode" integer,
    "LicTradNum" varchar(32),
    "BankCode" varchar(30),
    "SlpCode" integer,
    "validFor" char(1) DEFAULT 'Y'
);
INSERT INTO "OCRD" VALUES ('C1000', 'Muster AG', NULL, 'C', 100, 1, 8600, 20000, 'CHF', 'CH', '044 000 00 00', 'info@muster.example', 3, 'CHE-000.000.001', NULL, 1, 'Y');
INSERT INTO "OCRD" VALUES ('S2000', 'Lieferant GmbH', NULL, 'S', 101, 1, -6500, 0, 'CHF', 'DE', NULL, NULL, 9, NULL, NULL, NULL, 'Y');
CREATE TABLE "OITB" (
    "ItmsGrpCod" smallint PRIMARY KEY,
    "ItmsGrpNam" varchar(20)
);
INSERT INTO "OITB" VALUES (100, 'Handelswaren'), (101, 'Dienstleistungen');
CREATE TABLE "OSCL" (
    "callID" integer PRIMARY KEY,
    "subject" varchar(254),
    "customer" varchar(15),
    "custmrName" varchar(100),
    "contctCode" integer,
    "contractID" integer,
    "createDate" date,
    "closeDate" date,
    "descrption" text,
    "internalSN" varchar(36),
    "itemCode" varchar(50),
    "itemName" varchar(100),
    "priority" char(1),
    "status" smallint,
    "assignee" smallint
);
INSERT INTO "OSCL" VALUES (1, 'Drucker defekt', 'C1000', 'Muster AG', NULL, NULL, '2026-02-01', NULL, NULL, NULL, NULL, NULL, 'H', -3, 1);
INSERT INTO "OSCL" VALUES (2, 'Installation', 'C1000', 'Muster AG', NULL, NULL, '2026-01-15', '2026-01-20', NULL, NULL, NULL, NULL, 'L', -1, 1);

-- Multiple branches on/off (OADM.MltpBrnchs), read by the booking wizard (010)
ALTER TABLE "OADM" ADD COLUMN "MltpBrnchs" char(1) DEFAULT 'N';

-- The client's path settings (OADP; ExtPath = extensions folder, empty = none set) and user-defined keys (OUKD):
-- read by the designer's install (016)
CREATE TABLE "OADP" (
    "PrintId" varchar(20) PRIMARY KEY,
    "ExtPath" varchar(254),
    "AttachPath" varchar(254),
    "PicturPath" varchar(254)
);
INSERT INTO "OADP" VALUES ('1', '', '', '');
CREATE TABLE "OUKD" (
    "TableName" varchar(20),
    "KeyId" integer,
    "KeyName" varchar(20),
    "UniqueKey" char(1),
    PRIMARY KEY ("TableName", "KeyId")
);

-- Document drafts the client saves (ODRF with lines DRF1; Save as Draft 5907): the designer's add-mode draft preview (016) makes and removes them
CREATE TABLE "ODRF" ("DocEntry" integer PRIMARY KEY, "DocNum" integer, "ObjType" varchar(20), "CardCode" varchar(15), "CardName" varchar(100), "DocDate" date, "DocTotal" numeric(19,6), "Series" integer, "Segment" integer);
CREATE TABLE "DRF1" ("DocEntry" integer, "LineNum" integer, "ItemCode" varchar(50), "Dscription" varchar(100), "Quantity" numeric(19,6), "Price" numeric(19,6), "LineTotal" numeric(19,6), PRIMARY KEY ("DocEntry", "LineNum"));

-- The client's translations of field values (OMLT: one entry per table/field/key, MLT1: the text per language):
-- read by the designer's text table (014 Settings.RefreshTextTable, 016)
CREATE TABLE "OMLT" (
    "TranEntry" integer PRIMARY KEY,
    "TableName" varchar(20),
    "FieldAlias" varchar(50),
    "PK" varchar(254)
);
CREATE TABLE "MLT1" (
    "TranEntry" integer,
    "LangCode" integer,
    "Trans" text,
    PRIMARY KEY ("TranEntry", "LangCode")
);

-- Document and master data read by the semantic layer's queries (004) and the script API (014): one A/R invoice
-- of a customer with two items; the editor's (017) predefined texts and languages.
CREATE TABLE "CRD1" ("Address" varchar(254), "AdresType" varchar(1), "CardCode" varchar(254), "City" varchar(254), "Country" varchar(254), "Street" varchar(254), "ZipCode" varchar(254));
CREATE TABLE "DSC1" ("Account" varchar(254), "BankCode" varchar(254), "IBAN" varchar(254), "SwiftNum" numeric(19,6));
CREATE TABLE "IBT1" ("BaseEntry" integer, "BaseLinNum" numeric(19,6), "BaseType" integer, "BatchNum" varchar(254), "ItemCode" varchar(254), "Quantity" numeric(19,6));
CREATE TABLE "INV1" ("BaseEntry" integer, "BaseLine" integer, "BaseRef" varchar(254), "BaseType" integer, "Currency" varchar(254), "DiscPrcnt" numeric(19,6), "DocEntry" integer, "Dscription" varchar(254), "ItemCode" varchar(254), "LineNum" integer, "LineTotal" numeric(19,6), "LineVat" numeric(19,6), "NumPerMsr" varchar(254), "OpenQty" numeric(19,6), "Price" numeric(19,6), "Quantity" numeric(19,6), "VatGroup" varchar(254), "VatPrcnt" numeric(19,6), "VisOrder" varchar(254), "WhsCode" varchar(254), "WtLiable" varchar(254), "unitMsr" varchar(254));
CREATE TABLE "INV10" ("AftLineNum" integer, "DocEntry" integer, "LineText" varchar(254));
CREATE TABLE "INV13" ("DocEntry" integer, "ExpnsCode" varchar(254), "LineNum" integer, "LineTotal" numeric(19,6));
CREATE TABLE "INV6" ("DocEntry" integer, "DueDate" date, "InsTotal" numeric(19,6), "InstlmntID" integer);
CREATE TABLE "INV7" ("DocEntry" integer, "PackageNum" integer, "PackageTyp" varchar(254), "Weight" numeric(19,6));
CREATE TABLE "INV8" ("DocEntry" integer, "ItemCode" varchar(254), "PackageNum" integer, "Quantity" numeric(19,6));
CREATE TABLE "ITT1" ("ChildNum" integer, "Code" varchar(254), "Father" varchar(254), "Quantity" numeric(19,6), "Warehouse" varchar(254));
CREATE TABLE "NNM1" ("BeginStr" varchar(254), "Series" integer, "SeriesName" varchar(254));
CREATE TABLE "OAT1" ("AgrLineNum" integer, "AgrNo" integer, "ItemCode" varchar(254), "ItemName" varchar(254), "PlanQty" numeric(19,6), "UnitPrice" numeric(19,6));
CREATE TABLE "OBTN" ("AbsEntry" integer, "DistNumber" varchar(254), "ExpDate" date, "ItemCode" varchar(254));
CREATE TABLE "OCLG" ("CardCode" varchar(254), "ClgCode" varchar(254), "Details" varchar(254), "Recontact" date, "parentId" integer, "parentType" integer);
CREATE TABLE "OCPR" ("CardCode" varchar(254), "CntctCode" integer, "E_MailL" varchar(254), "FirstName" varchar(254), "LastName" varchar(254), "Name" varchar(254), "Tel1" varchar(254));
CREATE TABLE "OCTR" ("ContractID" integer, "CstmrCode" varchar(254), "Descriptio" varchar(254), "EndDate" date, "StartDate" date);
CREATE TABLE "ODLN" ("CardCode" varchar(254), "DocDate" date, "DocEntry" integer, "DocNum" integer, "DocTotal" numeric(19,6));
CREATE TABLE "OHEM" ("email" varchar(254), "empID" integer, "firstName" varchar(254), "lastName" varchar(254), "officeTel" varchar(254));
CREATE TABLE "OINV" ("Address" varchar(254), "Address2" varchar(254), "AgrNo" integer, "CardCode" varchar(254), "CardName" varchar(254), "CntctCode" varchar(254), "Comments" varchar(254), "DiscPrcnt" numeric(19,6), "DocCur" varchar(254), "DocDate" date, "DocDueDate" date, "DocEntry" integer, "DocNum" integer, "DocTotal" numeric(19,6), "DpmAmnt" numeric(19,6), "GroupNum" integer, "LicTradNum" varchar(254), "NumAtCard" varchar(254), "ObjType" integer, "OwnerCode" varchar(254), "PaidToDate" date, "PayToCode" varchar(254), "PeyMethod" varchar(254), "Printed" char(1) DEFAULT 'N', "Project" varchar(254), "Segment" varchar(254), "Series" integer, "ShipToCode" varchar(254), "SlpCode" varchar(254), "TotalExpns" varchar(254), "TrnspCode" varchar(254), "VatSum" numeric(19,6));
CREATE TABLE "OITM" ("CodeBars" varchar(254), "FrgnName" varchar(254), "InvntryUom" varchar(254), "ItemCode" varchar(254), "ItemName" varchar(254), "ItmsGrpCod" integer, "SalUnitMsr" varchar(254), "UgpEntry" integer);
CREATE TABLE "OITT" ("Code" varchar(254), "Qauntity" numeric(19,6), "TreeType" varchar(254));
CREATE TABLE "OOAT" ("AbsID" numeric(19,6), "BpCode" varchar(254), "BpName" varchar(254), "CntctCode" varchar(254), "Descript" varchar(254), "EndDate" date, "GroupNum" integer, "Method" varchar(254), "Number" numeric(19,6), "Owner" numeric(19,6), "PayMethod" varchar(254), "Remarks" varchar(254), "StartDate" date, "Status" varchar(254));
CREATE TABLE "OOPR" ("CardCode" varchar(254), "MaxSumLoc" varchar(254), "Name" varchar(254), "OpenDate" date, "OpprId" integer);
CREATE TABLE "OPKL" ("AbsEntry" integer, "Name" varchar(254), "PickDate" date, "Status" varchar(254));
CREATE TABLE "OPYM" ("Descript" varchar(254), "PayMethCod" varchar(254));
CREATE TABLE "OQUT" ("CardCode" varchar(254), "DocDate" date, "DocEntry" integer, "DocNum" integer, "DocTotal" numeric(19,6));
CREATE TABLE "ORCT" ("CardCode" varchar(254), "DocDate" date, "DocEntry" integer, "DocNum" integer, "DocTotal" numeric(19,6));
CREATE TABLE "ORDR" (LIKE "OINV" INCLUDING DEFAULTS);
CREATE TABLE "OSHP" ("TrnspCode" smallint, "TrnspName" varchar(254));
CREATE TABLE "OSLP" ("Email" varchar(254), "SlpCode" integer, "SlpName" varchar(254), "Telephone" varchar(254));
CREATE TABLE "OSRN" ("AbsEntry" integer, "DistNumber" varchar(254), "ItemCode" varchar(254));
CREATE TABLE "OSTA" ("Code" varchar(254), "Name" varchar(254), "Rate" numeric(19,6), "Type" numeric(19,6));
CREATE TABLE "OSTC" ("Code" varchar(254), "Name" varchar(254), "Rate" numeric(19,6));
CREATE TABLE "OSTT" ("AbsId" numeric(19,6), "Name" varchar(254));
CREATE TABLE "OUGP" ("UgpCode" varchar(254), "UgpEntry" integer, "UgpName" varchar(254));
CREATE TABLE "OWHS" ("WhsCode" varchar(254), "WhsName" varchar(254));
CREATE TABLE "OWOR" ("CardCode" varchar(254), "CmpltQty" numeric(19,6), "DocEntry" integer, "DocNum" integer, "DueDate" date, "ItemCode" varchar(254), "OriginAbs" numeric(19,6), "PlannedQty" numeric(19,6), "StartDate" date, "Status" varchar(254), "Warehouse" varchar(254));
CREATE TABLE "PKL1" ("AbsEntry" integer, "OrderEntry" integer, "OrderLine" integer, "PickEntry" integer, "PickQtty" varchar(254), "RelQtty" varchar(254));
CREATE TABLE "RDR1" (LIKE "INV1");
CREATE TABLE "SCL1" ("Line" integer, "SltCode" varchar(254), "SrcvCallID" numeric(19,6));
CREATE TABLE "SCL4" ("ItemCode" varchar(254), "ItemName" varchar(254), "Quantity" numeric(19,6), "SrcvCallID" numeric(19,6));
CREATE TABLE "SRI1" ("BaseEntry" integer, "BaseLinNum" numeric(19,6), "BaseType" integer, "IntrSerial" varchar(254), "ItemCode" varchar(254));
CREATE TABLE "STC1" ("STACode" varchar(254), "STAType" numeric(19,6), "STCCode" varchar(254));
CREATE TABLE "WOR1" ("DocEntry" integer, "IssuedQty" numeric(19,6), "ItemCode" varchar(254), "LineNum" integer, "PlannedQty" numeric(19,6), "VisOrder" varchar(254), "wareHouse" varchar(254));
INSERT INTO "OCRD" ("CardCode", "CardName", "CardType", "GroupCode", "Phone1", "E_Mail", "Currency", "LangCode") VALUES ('C20000', 'Muster AG', 'C', 100, '+41 44 000 00 00', 'info@muster.example', 'CHF', 9);
INSERT INTO "CRD1" ("CardCode", "Address", "AdresType", "Street", "ZipCode", "City", "Country") VALUES ('C20000', 'Bill To', 'B', 'Seestrasse 5', '8002', 'Zürich', 'CH');
INSERT INTO "OCPR" ("CardCode", "CntctCode", "Name", "FirstName", "LastName", "E_MailL") VALUES ('C20000', 1, 'Hans Muster', 'Hans', 'Muster', 'hans@muster.example');
INSERT INTO "OITM" ("ItemCode", "ItemName", "ItmsGrpCod", "SalUnitMsr", "InvntryUom") VALUES ('A1000', 'Desk', 100, 'pc', 'pc'), ('A2000', 'Chair', 100, 'pc', 'pc');
INSERT INTO "OSLP" ("SlpCode", "SlpName", "Email") VALUES (1, 'Anna Muster', 'anna@example.com');
INSERT INTO "OHEM" ("empID", "firstName", "lastName", "email") VALUES (1, 'Anna', 'Muster', 'anna@example.com');
INSERT INTO "OINV" ("DocEntry", "DocNum", "ObjType", "DocDate", "DocDueDate", "CardCode", "CardName", "DocCur", "DocTotal", "VatSum", "GroupNum", "OwnerCode", "SlpCode", "CntctCode") VALUES (1, 1, '13', '2026-12-01', '2026-12-31', 'C20000', 'Muster AG', 'CHF', 538.50, 38.50, 1, 1, 1, 1);
INSERT INTO "INV1" ("DocEntry", "LineNum", "VisOrder", "ItemCode", "Dscription", "Quantity", "Price", "Currency", "LineTotal", "VatGroup", "VatPrcnt", "LineVat", "WhsCode", "unitMsr") VALUES (1, 0, 0, 'A1000', 'Desk', 1, 400, 'CHF', 400, 'V8', 7.7, 30.80, '01', 'pc'), (1, 1, 1, 'A2000', 'Chair', 1, 100, 'CHF', 100, 'V8', 7.7, 7.70, '01', 'pc');
INSERT INTO "ORDR" ("DocEntry", "DocNum", "ObjType", "DocDate", "DocDueDate", "CardCode", "CardName", "DocCur", "DocTotal") VALUES (2, 1, 17, '2026-12-05', '2026-12-20', 'C1000', 'Muster AG', 'CHF', 300);
INSERT INTO "RDR1" ("DocEntry", "LineNum", "VisOrder", "ItemCode", "Dscription", "Quantity", "Price", "Currency", "LineTotal") VALUES (2, 0, 0, 'A2000', 'Chair', 3, 100, 'CHF', 300);
ALTER TABLE "OUSR" ADD COLUMN "INTERNAL_K" integer;
ALTER TABLE "OUSR" ADD COLUMN "U_OLAcct" varchar(100) DEFAULT '';
UPDATE "OUSR" SET "INTERNAL_K" = "USERID";
CREATE TABLE "OLNG" (
    "Code" integer PRIMARY KEY,
    "Name" varchar(100),
    "ShortName" varchar(10)
);
INSERT INTO "OLNG" VALUES (3, 'English', 'E'), (9, 'German', 'D');
CREATE TABLE "OPDT" (
    "AbsEntry" integer PRIMARY KEY,
    "TextCode" varchar(20),
    "Text" text
);
INSERT INTO "OPDT" VALUES (1, 'THANKS', 'Thank you for your order.');
-- Master data columns the DI API's BusinessPartners / Items objects read and write (005's master data management)
ALTER TABLE "OCRD" ADD COLUMN "ShipType" smallint, ADD COLUMN "ProjectCod" varchar(20), ADD COLUMN "IndustryC" integer, ADD COLUMN "CmpPrivate" char(1) DEFAULT 'C', ADD COLUMN "Notes" varchar(100), ADD COLUMN "Free_Text" text, ADD COLUMN "ChannlBP" varchar(15), ADD COLUMN "DfTcnician" integer, ADD COLUMN "ListNum" smallint, ADD COLUMN "Discount" numeric(19,6), ADD COLUMN "DunTerm" varchar(25), ADD COLUMN "DiscRel" char(1), ADD COLUMN "AvrageLate" smallint, ADD COLUMN "FatherCard" varchar(15), ADD COLUMN "FatherType" char(1), ADD COLUMN "DpmClear" varchar(15), ADD COLUMN "DpmIntAct" varchar(15), ADD COLUMN "VatStatus" char(1) DEFAULT 'Y', ADD COLUMN "VatGroup" varchar(8), ADD COLUMN "DebPayAcct" varchar(15), ADD COLUMN "QryGroup1" char(1) DEFAULT 'N', ADD COLUMN "QryGroup2" char(1) DEFAULT 'N', ADD COLUMN "QryGroup3" char(1) DEFAULT 'N', ADD COLUMN "QryGroup4" char(1) DEFAULT 'N', ADD COLUMN "QryGroup5" char(1) DEFAULT 'N', ADD COLUMN "QryGroup6" char(1) DEFAULT 'N', ADD COLUMN "QryGroup7" char(1) DEFAULT 'N', ADD COLUMN "QryGroup8" char(1) DEFAULT 'N', ADD COLUMN "QryGroup9" char(1) DEFAULT 'N', ADD COLUMN "QryGroup10" char(1) DEFAULT 'N', ADD COLUMN "QryGroup11" char(1) DEFAULT 'N', ADD COLUMN "QryGroup12" char(1) DEFAULT 'N', ADD COLUMN "QryGroup13" char(1) DEFAULT 'N', ADD COLUMN "QryGroup14" char(1) DEFAULT 'N', ADD COLUMN "QryGroup15" char(1) DEFAULT 'N', ADD COLUMN "QryGroup16" char(1) DEFAULT 'N', ADD COLUMN "QryGroup17" char(1) DEFAULT 'N', ADD COLUMN "QryGroup18" char(1) DEFAULT 'N', ADD COLUMN "QryGroup19" char(1) DEFAULT 'N', ADD COLUMN "QryGroup20" char(1) DEFAULT 'N', ADD COLUMN "QryGroup21" char(1) DEFAULT 'N', ADD COLUMN "QryGroup22" char(1) DEFAULT 'N', ADD COLUMN "QryGroup23" char(1) DEFAULT 'N', ADD COLUMN "QryGroup24" char(1) DEFAULT 'N', ADD COLUMN "QryGroup25" char(1) DEFAULT 'N', ADD COLUMN "QryGroup26" char(1) DEFAULT 'N', ADD COLUMN "QryGroup27" char(1) DEFAULT 'N', ADD COLUMN "QryGroup28" char(1) DEFAULT 'N', ADD COLUMN "QryGroup29" char(1) DEFAULT 'N', ADD COLUMN "QryGroup30" char(1) DEFAULT 'N', ADD COLUMN "QryGroup31" char(1) DEFAULT 'N', ADD COLUMN "QryGroup32" char(1) DEFAULT 'N', ADD COLUMN "QryGroup33" char(1) DEFAULT 'N', ADD COLUMN "QryGroup34" char(1) DEFAULT 'N', ADD COLUMN "QryGroup35" char(1) DEFAULT 'N', ADD COLUMN "QryGroup36" char(1) DEFAULT 'N', ADD COLUMN "QryGroup37" char(1) DEFAULT 'N', ADD COLUMN "QryGroup38" char(1) DEFAULT 'N', ADD COLUMN "QryGroup39" char(1) DEFAULT 'N', ADD COLUMN "QryGroup40" char(1) DEFAULT 'N', ADD COLUMN "QryGroup41" char(1) DEFAULT 'N', ADD COLUMN "QryGroup42" char(1) DEFAULT 'N', ADD COLUMN "QryGroup43" char(1) DEFAULT 'N', ADD COLUMN "QryGroup44" char(1) DEFAULT 'N', ADD COLUMN "QryGroup45" char(1) DEFAULT 'N', ADD COLUMN "QryGroup46" char(1) DEFAULT 'N', ADD COLUMN "QryGroup47" char(1) DEFAULT 'N', ADD COLUMN "QryGroup48" char(1) DEFAULT 'N', ADD COLUMN "QryGroup49" char(1) DEFAULT 'N', ADD COLUMN "QryGroup50" char(1) DEFAULT 'N', ADD COLUMN "QryGroup51" char(1) DEFAULT 'N', ADD COLUMN "QryGroup52" char(1) DEFAULT 'N', ADD COLUMN "QryGroup53" char(1) DEFAULT 'N', ADD COLUMN "QryGroup54" char(1) DEFAULT 'N', ADD COLUMN "QryGroup55" char(1) DEFAULT 'N', ADD COLUMN "QryGroup56" char(1) DEFAULT 'N', ADD COLUMN "QryGroup57" char(1) DEFAULT 'N', ADD COLUMN "QryGroup58" char(1) DEFAULT 'N', ADD COLUMN "QryGroup59" char(1) DEFAULT 'N', ADD COLUMN "QryGroup60" char(1) DEFAULT 'N', ADD COLUMN "QryGroup61" char(1) DEFAULT 'N', ADD COLUMN "QryGroup62" char(1) DEFAULT 'N', ADD COLUMN "QryGroup63" char(1) DEFAULT 'N', ADD COLUMN "QryGroup64" char(1) DEFAULT 'N';
ALTER TABLE "OITM" ADD COLUMN "ItemType" char(1) DEFAULT 'I', ADD COLUMN "FirmCode" smallint, ADD COLUMN "ShipType" smallint, ADD COLUMN "UserText" text, ADD COLUMN "CardCode" varchar(15), ADD COLUMN "NumInBuy" numeric(19,6), ADD COLUMN "PurPackUn" numeric(19,6), ADD COLUMN "CstGrpCode" smallint, ADD COLUMN "VatGroupPu" varchar(8), ADD COLUMN "BLength1" numeric(19,6), ADD COLUMN "BWidth1" numeric(19,6), ADD COLUMN "BHeight1" numeric(19,6), ADD COLUMN "BVolume" numeric(19,6), ADD COLUMN "BWeight1" numeric(19,6), ADD COLUMN "VatGourpSa" varchar(8), ADD COLUMN "SLength1" numeric(19,6), ADD COLUMN "SWidth1" numeric(19,6), ADD COLUMN "SHeight1" numeric(19,6), ADD COLUMN "SVolume" numeric(19,6), ADD COLUMN "SWeight1" numeric(19,6), ADD COLUMN "PlaningSys" char(1) DEFAULT 'N', ADD COLUMN "PrcrmntMtd" char(1) DEFAULT 'B', ADD COLUMN "MinOrdrQty" numeric(19,6), ADD COLUMN "QryGroup1" char(1) DEFAULT 'N', ADD COLUMN "QryGroup2" char(1) DEFAULT 'N', ADD COLUMN "QryGroup3" char(1) DEFAULT 'N', ADD COLUMN "QryGroup4" char(1) DEFAULT 'N', ADD COLUMN "QryGroup5" char(1) DEFAULT 'N', ADD COLUMN "QryGroup6" char(1) DEFAULT 'N', ADD COLUMN "QryGroup7" char(1) DEFAULT 'N', ADD COLUMN "QryGroup8" char(1) DEFAULT 'N', ADD COLUMN "QryGroup9" char(1) DEFAULT 'N', ADD COLUMN "QryGroup10" char(1) DEFAULT 'N', ADD COLUMN "QryGroup11" char(1) DEFAULT 'N', ADD COLUMN "QryGroup12" char(1) DEFAULT 'N', ADD COLUMN "QryGroup13" char(1) DEFAULT 'N', ADD COLUMN "QryGroup14" char(1) DEFAULT 'N', ADD COLUMN "QryGroup15" char(1) DEFAULT 'N', ADD COLUMN "QryGroup16" char(1) DEFAULT 'N', ADD COLUMN "QryGroup17" char(1) DEFAULT 'N', ADD COLUMN "QryGroup18" char(1) DEFAULT 'N', ADD COLUMN "QryGroup19" char(1) DEFAULT 'N', ADD COLUMN "QryGroup20" char(1) DEFAULT 'N', ADD COLUMN "QryGroup21" char(1) DEFAULT 'N', ADD COLUMN "QryGroup22" char(1) DEFAULT 'N', ADD COLUMN "QryGroup23" char(1) DEFAULT 'N', ADD COLUMN "QryGroup24" char(1) DEFAULT 'N', ADD COLUMN "QryGroup25" char(1) DEFAULT 'N', ADD COLUMN "QryGroup26" char(1) DEFAULT 'N', ADD COLUMN "QryGroup27" char(1) DEFAULT 'N', ADD COLUMN "QryGroup28" char(1) DEFAULT 'N', ADD COLUMN "QryGroup29" char(1) DEFAULT 'N', ADD COLUMN "QryGroup30" char(1) DEFAULT 'N', ADD COLUMN "QryGroup31" char(1) DEFAULT 'N', ADD COLUMN "QryGroup32" char(1) DEFAULT 'N', ADD COLUMN "QryGroup33" char(1) DEFAULT 'N', ADD COLUMN "QryGroup34" char(1) DEFAULT 'N', ADD COLUMN "QryGroup35" char(1) DEFAULT 'N', ADD COLUMN "QryGroup36" char(1) DEFAULT 'N', ADD COLUMN "QryGroup37" char(1) DEFAULT 'N', ADD COLUMN "QryGroup38" char(1) DEFAULT 'N', ADD COLUMN "QryGroup39" char(1) DEFAULT 'N', ADD COLUMN "QryGroup40" char(1) DEFAULT 'N', ADD COLUMN "QryGroup41" char(1) DEFAULT 'N', ADD COLUMN "QryGroup42" char(1) DEFAULT 'N', ADD COLUMN "QryGroup43" char(1) DEFAULT 'N', ADD COLUMN "QryGroup44" char(1) DEFAULT 'N', ADD COLUMN "QryGroup45" char(1) DEFAULT 'N', ADD COLUMN "QryGroup46" char(1) DEFAULT 'N', ADD COLUMN "QryGroup47" char(1) DEFAULT 'N', ADD COLUMN "QryGroup48" char(1) DEFAULT 'N', ADD COLUMN "QryGroup49" char(1) DEFAULT 'N', ADD COLUMN "QryGroup50" char(1) DEFAULT 'N', ADD COLUMN "QryGroup51" char(1) DEFAULT 'N', ADD COLUMN "QryGroup52" char(1) DEFAULT 'N', ADD COLUMN "QryGroup53" char(1) DEFAULT 'N', ADD COLUMN "QryGroup54" char(1) DEFAULT 'N', ADD COLUMN "QryGroup55" char(1) DEFAULT 'N', ADD COLUMN "QryGroup56" char(1) DEFAULT 'N', ADD COLUMN "QryGroup57" char(1) DEFAULT 'N', ADD COLUMN "QryGroup58" char(1) DEFAULT 'N', ADD COLUMN "QryGroup59" char(1) DEFAULT 'N', ADD COLUMN "QryGroup60" char(1) DEFAULT 'N', ADD COLUMN "QryGroup61" char(1) DEFAULT 'N', ADD COLUMN "QryGroup62" char(1) DEFAULT 'N', ADD COLUMN "QryGroup63" char(1) DEFAULT 'N', ADD COLUMN "QryGroup64" char(1) DEFAULT 'N';
-- The rest of the client's field definition columns (007's field metadata reads them); FieldID/IndexID are smallint as in the client
ALTER TABLE "CUFD" ADD COLUMN "SizeID" smallint, ADD COLUMN "IndexID" char(1) DEFAULT 'N', ADD COLUMN "RTable" varchar(20), ADD COLUMN "RField" smallint, ADD COLUMN "Action" char(1), ADD COLUMN "Sys" char(1) DEFAULT 'N', ADD COLUMN "DfltDate" timestamp;
-- Lookup tables of the business partner master data (005's master data management reads them); SlpCode/TrnspCode typed as the client has them
CREATE TABLE "OOND" ("IndCode" integer PRIMARY KEY, "IndName" varchar(30), "IndDesc" varchar(60));
INSERT INTO "OOND" VALUES (1, 'Trade', 'Wholesale and retail trade'), (2, 'Industry', 'Manufacturing');
CREATE TABLE "OPLN" ("ListNum" smallint PRIMARY KEY, "ListName" varchar(32));
INSERT INTO "OPLN" VALUES (1, 'Base Price'), (2, 'Retail');
CREATE TABLE "ODUT" ("TermCode" varchar(20) PRIMARY KEY, "TermName" varchar(50));
INSERT INTO "ODUT" VALUES ('D1', 'Standard dunning');
INSERT INTO "OSHP" ("TrnspCode", "TrnspName") VALUES (1, 'Post'), (2, 'Courier');
-- The employees' roles (roleID -2 = technician; 005's master data management lists the technicians)
CREATE TABLE "HEM6" ("empID" integer, "line" integer, "roleID" integer, PRIMARY KEY ("empID", "line"));
INSERT INTO "HEM6" VALUES (1, 0, -2);
-- The client's alerts (the designer's configuration lists them for batch printing)
CREATE TABLE "OALT" ("Code" integer PRIMARY KEY, "Name" varchar(100), "Active" char(1) DEFAULT 'Y');
INSERT INTO "OALT" VALUES (1, 'Print open orders', 'Y');
-- The client's print settings per document type (print on add); the designer warns when one is on for a print definition's document
CREATE TABLE "ADP1" ("ObjType" varchar(20), "PrintOnAdd" char(1) DEFAULT 'N');
INSERT INTO "ADP1" VALUES ('13', 'N'), ('17', 'N');
-- A user field of the business partners (OCRD.U_Region, as a user adds it); the client shows it in form 134's side form (menu 6913)
ALTER TABLE "OCRD" ADD COLUMN "U_Region" varchar(30);
INSERT INTO "CUFD" ("TableID", "FieldID", "AliasID", "Descr", "TypeID", "EditType", "EditSize") VALUES ('OCRD', 0, 'Region', 'Region', 'A', '', 30);
