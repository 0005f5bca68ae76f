-- Stand-in ERP database: business trips (CDN.Delegacje), their items and the advances (cash entries) linked to items.
CREATE TABLE CDN.Delegacje (
    Dlg_DlgId INT IDENTITY(1,1) PRIMARY KEY,
    Dlg_NumerPelny NVARCHAR(50) NULL,
    Dlg_PodmiotId INT NOT NULL,
    Dlg_PodmiotTyp INT NOT NULL,
    Dlg_DataDok DATETIME NULL,
    Dlg_DataOd DATETIME NULL,
    Dlg_DataDo DATETIME NULL,
    Dlg_DataRozliczenia DATETIME NULL,
    Dlg_Status INT NOT NULL DEFAULT 0,
    Dlg_RazemKoszty DECIMAL(15,2) NOT NULL DEFAULT 0,
    Dlg_RazemZaliczki DECIMAL(15,2) NOT NULL DEFAULT 0,
    Dlg_DoWyplaty DECIMAL(15,2) NOT NULL DEFAULT 0
)
GO
CREATE TABLE CDN.DelegacjeElem (
    DlE_DlEId INT IDENTITY(1,1) PRIMARY KEY,
    DlE_DlgId INT NOT NULL,
    DlE_DataOd DATETIME NULL,
    DlE_DataDo DATETIME NULL,
    DlE_DietyKwota DECIMAL(15,2) NOT NULL DEFAULT 0,
    DlE_Noclegi DECIMAL(15,2) NOT NULL DEFAULT 0
)
GO
CREATE TABLE CDN.DelegacjeZaliczki (
    DlZ_DlZId INT IDENTITY(1,1) PRIMARY KEY,
    DlZ_DlEId INT NOT NULL,
    DlZ_BZpId INT NULL
)
GO
