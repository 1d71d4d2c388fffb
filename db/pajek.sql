-- The main database's tables under the schema DB2NSPAJEK, with the columns the plug-in's SQL uses.
-- Columns compared with int parameters are integer.
CREATE SCHEMA db2nspajek;
SET search_path TO db2nspajek;

CREATE TABLE Head (Firm integer, Head varchar(30), DocType integer, Code integer, Type integer, Status integer,
    DTCreation timestamp, DTLastPrint timestamp, MWrite1 integer, MWrite2 integer, AddParam2 varchar(30));
CREATE TABLE DelNote (Firm integer, DocType integer, Head varchar(30), DelNote varchar(30), Status integer);
CREATE TABLE Position (Firm integer, DocType integer, Head varchar(30), DelNote varchar(30), Position integer,
    Code varchar(30), Type integer, AddParam1 varchar(50), Amount1 numeric(18,4), Amount2 numeric(18,4),
    Unit1 integer, Status integer);
CREATE TABLE Stock (Sidd integer PRIMARY KEY, LocCode varchar(30), LocFirm integer, LocType integer,
    OwnCode integer, OwnFirm integer, OwnType integer, ObjectCode varchar(30), ObjectFirm integer,
    ObjectType integer, ObjectAmount1 numeric(18,4), ObjectUnit1 integer, ObjectAmount2 numeric(18,4),
    ObjectUnit2 integer, ObjectSerial varchar(50), Status integer);
CREATE TABLE Documents_Stock_Link (Firm integer, DocType integer, Didd integer, Sidd integer, Head varchar(30),
    DelNote varchar(30), Position integer, Status integer);
CREATE TABLE Products (Code varchar(30), Firm integer, Type integer, Name_Full varchar(100), Price1 numeric(18,4),
    Price2 numeric(18,4), Unit1 integer, Unit2 integer);
CREATE TABLE Object (Code varchar(30), Firm integer, Type integer, Name varchar(100));
CREATE TABLE Object_Interconnections (OIC_Idd integer PRIMARY KEY, Code varchar(30), Firm integer, Type integer,
    Curr_Code varchar(30), Curr_Firm integer, Curr_Type integer,
    Prev_Code varchar(30), Prev_Firm integer, Prev_Type integer);
CREATE TABLE Types (Type integer, DocumentTitle varchar(30), DocumentIdent varchar(30));
CREATE TABLE Subject (Code varchar(30), Firm integer, Type integer, Name varchar(100));
CREATE TABLE Customer (Code varchar(30), Firm integer, Type integer, Name_Full varchar(100));
CREATE TABLE BoxLocations (Firm integer, Type integer, Code varchar(30), VaultID integer, Change timestamp);
