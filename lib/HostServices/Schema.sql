-- The tables of an evveLin store (local SQLite file or server database), run when a store is created.
-- Written so that both MariaDB and SQLite take it; statements end with ';' at a line end.
Create Table alcDBStatus (DBApp INTEGER NOT NULL);
Create Table alcAMUsers (UserGID VARCHAR(36) NOT NULL PRIMARY KEY, UserId VARCHAR(100) NOT NULL, Name VARCHAR(200), Password VARCHAR(200), Modules VARCHAR(200));
Create Table Projects (ProjGID VARCHAR(36) NOT NULL PRIMARY KEY, ProjTitle VARCHAR(200), ProjCode VARCHAR(100), ProjType INTEGER NOT NULL DEFAULT 0);
Create Table WBS (WBSGID VARCHAR(36) NOT NULL PRIMARY KEY, ProjGID VARCHAR(36) NOT NULL, Code VARCHAR(100), Description VARCHAR(400));
Create Table MsrmntCategs (CategGID VARCHAR(36) NOT NULL PRIMARY KEY, ProjGID VARCHAR(36) NOT NULL, Name VARCHAR(200));
Create Table ProjDFPs (DFPGID VARCHAR(36) NOT NULL PRIMARY KEY, ProjGID VARCHAR(36) NOT NULL, Name VARCHAR(100), Value DOUBLE);
Create Table Measurements (MsrmntGID VARCHAR(36) NOT NULL PRIMARY KEY, ProjGID VARCHAR(36) NOT NULL, WBSGID VARCHAR(36), CategGID VARCHAR(36), Description VARCHAR(400), Formula VARCHAR(400), IsRebar INTEGER NOT NULL DEFAULT 0, Quantity DOUBLE);
Create Table Drawings (DrawingGID VARCHAR(36) NOT NULL PRIMARY KEY, ProjGID VARCHAR(36) NOT NULL, Name VARCHAR(200), FileName VARCHAR(400));
Create Table AMP2WBSRel (RelGID VARCHAR(36) NOT NULL PRIMARY KEY, ProjGID VARCHAR(36), AMPId INTEGER NOT NULL, WPGID VARCHAR(36) NOT NULL);
Create Table TemplateParams (ParamGID VARCHAR(36) NOT NULL PRIMARY KEY, ProjGID VARCHAR(36), Name VARCHAR(100) NOT NULL, Value VARCHAR(400));
Create Table LibParams (ParamId INTEGER NOT NULL PRIMARY KEY, Name VARCHAR(100), Value DOUBLE, Description VARCHAR(400));
Create Table LibCustomMeasurements (MsrmntId INTEGER NOT NULL PRIMARY KEY, Description VARCHAR(400), Formula VARCHAR(400), Unit VARCHAR(50));
Create Table LibUnitAliases (Alias VARCHAR(50) NOT NULL PRIMARY KEY, Unit VARCHAR(50));
Create Table LibShapes (ShapeId INTEGER NOT NULL PRIMARY KEY, Name VARCHAR(100), Formula VARCHAR(400));
Create Table LibRebarSizes (SizeId INTEGER NOT NULL PRIMARY KEY, Diameter DOUBLE, WeightPerMeter DOUBLE);
Create Table LibRebarData (RebarId INTEGER NOT NULL PRIMARY KEY, Name VARCHAR(100), Description VARCHAR(400));
Create Table LibMsrmnt2dTablesSpecs (DSId INTEGER NOT NULL PRIMARY KEY, DSDescription VARCHAR(200), Spec VARCHAR(2000));
Create Table LibRebarTablesSpecs (DSId INTEGER NOT NULL PRIMARY KEY, DSDescription VARCHAR(200), Spec VARCHAR(2000));
