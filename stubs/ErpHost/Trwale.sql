-- Stand-in for the ERP host program's database (not the ERP's own schema): fixed assets (inventory number, initial
-- value) and their depreciation entries, read by DokumentLibrary.dsTrwale (printout for a year).
CREATE TABLE CDN.Trwale (
    SrT_SrTId INT IDENTITY(1,1) PRIMARY KEY,
    SrT_NrInwent NVARCHAR(50) NOT NULL,
    SrT_Nazwa NVARCHAR(255) NULL,
    SrT_Wartosc DECIMAL(15,2) NOT NULL DEFAULT 0
)
GO
CREATE TABLE CDN.TrwaleHist (
    SrH_SrHId INT IDENTITY(1,1) PRIMARY KEY,
    SrH_SrTId INT NOT NULL,
    SrH_Data DATETIME NOT NULL,
    SrH_Kwota DECIMAL(15,2) NOT NULL DEFAULT 0
)
GO
