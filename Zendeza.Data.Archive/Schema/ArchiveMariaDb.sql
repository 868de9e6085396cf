-- Archive database (tables of the 036 mappings) for a resource with Provider "MySql" (MariaDB/MySQL).
-- Run once against an empty database: mariadb <database> < ArchiveMariaDb.sql
-- The rows with fixed IDs are the "none" entries the code uses by number (Types/*TypeId.cs) and the file types it creates.

CREATE TABLE IF NOT EXISTS T_City (ID_City INT NOT NULL AUTO_INCREMENT PRIMARY KEY, City VARCHAR(255));
CREATE TABLE IF NOT EXISTS T_Country (ID_Country INT NOT NULL AUTO_INCREMENT PRIMARY KEY, Country VARCHAR(255));
CREATE TABLE IF NOT EXISTS T_Province (ID_Province INT NOT NULL AUTO_INCREMENT PRIMARY KEY, Province VARCHAR(255));
CREATE TABLE IF NOT EXISTS T_Hosp_Dep (ID_Hosp_Dep INT NOT NULL AUTO_INCREMENT PRIMARY KEY, Hosp_Dep VARCHAR(255));
CREATE TABLE IF NOT EXISTS T_Marker (ID_Marker INT NOT NULL AUTO_INCREMENT PRIMARY KEY, Marker VARCHAR(255));
CREATE TABLE IF NOT EXISTS T_Storage (ID_Storage INT NOT NULL AUTO_INCREMENT PRIMARY KEY, Description VARCHAR(255));
CREATE TABLE IF NOT EXISTS T_DBversion (FreeText VARCHAR(128) NOT NULL PRIMARY KEY);

CREATE TABLE IF NOT EXISTS T_Doc_Tech (
    ID_Doc_Tech INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Title VARCHAR(255), F_Name VARCHAR(255), L_Name VARCHAR(255),
    Doc_Tech BOOL NOT NULL, Int_Ext BOOL NOT NULL);

CREATE TABLE IF NOT EXISTS T_File_Type (
    ID_Type INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    File_Type VARCHAR(255), File_Primary BOOL NOT NULL, File_Priority TINYINT UNSIGNED NOT NULL, File_Visible BOOL NOT NULL,
    File_Exclude VARCHAR(255), File_App VARCHAR(255), File_Prefix VARCHAR(255), File_Ext VARCHAR(255));

CREATE TABLE IF NOT EXISTS T_Patient (
    ID_Patient INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Title VARCHAR(255), L_Name VARCHAR(255), F_Name VARCHAR(255), M_Name VARCHAR(255),
    B_Date DATETIME NOT NULL, Sex BOOL NOT NULL, Height SMALLINT NOT NULL, Weight SMALLINT NOT NULL,
    Address VARCHAR(255), ID_City INT NOT NULL, ID_Province INT NOT NULL, Zip_Code VARCHAR(255), ID_Country INT NOT NULL,
    Tel_Home VARCHAR(255), Tel_Work VARCHAR(255), Ins_Number VARCHAR(255), Ins_Company VARCHAR(255),
    Pat_Code_1 VARCHAR(255), Pat_Code_2 VARCHAR(255), ID_Hosp_Dep INT NOT NULL, Comment TEXT, ID_Doc_Tech INT NOT NULL,
    Free1 VARCHAR(255), Free2 VARCHAR(255), ID_Marker INT NOT NULL, Used_By VARCHAR(255), RecDate DATETIME NOT NULL);

CREATE TABLE IF NOT EXISTS T_Exam (
    ID_Multi INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    ID_Patient INT NOT NULL, Code VARCHAR(255),
    rv_1 BOOL NOT NULL, rv_2 BOOL NOT NULL, rv_3 BOOL NOT NULL, rv_4 BOOL NOT NULL,
    rv_5 BOOL NOT NULL, rv_6 BOOL NOT NULL, rv_7 BOOL NOT NULL, rv_8 BOOL NOT NULL,
    ID_Marker INT NOT NULL, Comment TEXT,
    FOREIGN KEY (ID_Patient) REFERENCES T_Patient (ID_Patient) ON DELETE CASCADE);

CREATE TABLE IF NOT EXISTS T_File (
    ID_Exam INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    ID_Multi INT NOT NULL, ID_Storage INT NULL, `Primary` BOOL NOT NULL, ID_Type INT NOT NULL, `Date` DATETIME NOT NULL,
    ID_Tech INT NOT NULL, ID_Doc INT NOT NULL, ID_Doc_Req INT NOT NULL, ID_Hosp_Dep INT NOT NULL, Duration INT NOT NULL,
    Path_Local VARCHAR(1024), Path_Archive VARCHAR(1024), FileDateLastModify DATETIME NOT NULL, FileLen INT NOT NULL,
    Comment TEXT, Used_By VARCHAR(255),
    FOREIGN KEY (ID_Multi) REFERENCES T_Exam (ID_Multi) ON DELETE CASCADE);

INSERT IGNORE INTO T_City (ID_City, City) VALUES (23, '');
INSERT IGNORE INTO T_Country (ID_Country, Country) VALUES (6, '');
INSERT IGNORE INTO T_Province (ID_Province, Province) VALUES (10, '');
INSERT IGNORE INTO T_Hosp_Dep (ID_Hosp_Dep, Hosp_Dep) VALUES (8, '');
INSERT IGNORE INTO T_Marker (ID_Marker, Marker) VALUES (3, '');
INSERT IGNORE INTO T_Doc_Tech (ID_Doc_Tech, Title, F_Name, L_Name, Doc_Tech, Int_Ext) VALUES (17, '', '', '', 0, 0);
INSERT IGNORE INTO T_DBversion (FreeText) VALUES ('NAME:Archive');

INSERT IGNORE INTO T_File_Type (ID_Type, File_Type, File_Primary, File_Priority, File_Visible, File_Exclude, File_App, File_Prefix, File_Ext) VALUES
    (1, 'EEG', 1, 1, 1, '', '', 'EEG_', '.trc'),
    (4, 'REPORT', 0, 20, 1, '', '', 'REP_', '.doc'),
    (5, 'VIDEO', 0, 30, 1, '', '', 'VID_', '.avi'),
    (11, 'REPORTWORD', 0, 20, 1, '', '', 'REP_', '.doc'),
    (12, 'PATMKR', 0, 90, 0, '', '', 'MKR_', ''),
    (21, 'EVENTS', 0, 40, 1, '', '', 'EXT_', '.evt'),
    (24, 'ANAMNESIS', 1, 10, 1, '', '', 'ANA_', '.doc'),
    (93, 'FFT', 0, 40, 1, '', '', 'EXT_', '.fft'),
    (107, 'PDF', 0, 20, 1, '', '', 'REP_', '.pdf'),
    (108, 'ODT', 0, 20, 1, '', '', 'REP_', '.odt');

-- The patient marker file (PATMKR) that makes a patient visible in a resource refers to doctor/technician and department 0.
SET SESSION sql_mode = 'NO_AUTO_VALUE_ON_ZERO';
INSERT IGNORE INTO T_Doc_Tech (ID_Doc_Tech, Title, F_Name, L_Name, Doc_Tech, Int_Ext) VALUES (0, '', '', '', 0, 0);
INSERT IGNORE INTO T_Hosp_Dep (ID_Hosp_Dep, Hosp_Dep) VALUES (0, '');
