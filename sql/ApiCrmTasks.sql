-- Zadania CRM do przeniesienia do ERP (schemat rodzaju 2, dsCrmTaskOpt): Isc_ImpTyp 11 = zlecenie serwisowe, inne = kontakt CRM.
-- CustErpId/CustId: kontrahent (Knt_KntId), DeviceErpId/DeviceId: urządzenie (SrU_SrUId), CategoryId/Category: definicja
-- zlecenia (DDf_DDfID / symbol), Number + NumberString ("125/SERW"): numer i rejestr zlecenia.
-- Po imporcie: ErpId = id obiektu w ERP, SyncInfo = 'Optima: ' + numer.
CREATE TABLE dbo.ApiCrmTasks (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    Number INT NOT NULL DEFAULT 0,
    NumberString NVARCHAR(50) NULL,
    Title NVARCHAR(255) NULL,
    Description NVARCHAR(MAX) NULL,
    CategoryId INT NOT NULL DEFAULT 0,
    Category NVARCHAR(50) NULL,
    OwnerId INT NOT NULL DEFAULT 0,
    VendorId INT NOT NULL DEFAULT 0,
    CustErpId INT NOT NULL DEFAULT 0,
    CustId INT NOT NULL DEFAULT 0,
    DeviceId INT NOT NULL DEFAULT 0,
    DeviceErpId INT NOT NULL DEFAULT 0,
    PlanDateFrom DATETIME NULL,
    ErpId INT NOT NULL DEFAULT 0,
    SyncInfo NVARCHAR(200) NULL
)
GO
-- Elementy zadania (dsCrmTask.getTaskElemMsSQLDB): Name = kod towaru, FieldName 'U…'/'CZYN…' = czynność, inne = część.
CREATE TABLE dbo.ApiCrmTaskElements (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    TaskId INT NOT NULL,
    Name NVARCHAR(50) NOT NULL,
    Quantity DECIMAL(15,4) NOT NULL DEFAULT 0,
    FieldName NVARCHAR(50) NULL
)
GO
