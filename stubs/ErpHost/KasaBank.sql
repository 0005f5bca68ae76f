-- Stand-in ERP database: cash/bank accounts (CDN.Rachunki) and cash entries (CDN.ZapisyKB).
CREATE TABLE CDN.BnkRachunki (
    BRa_BRaID INT IDENTITY(1,1) PRIMARY KEY,
    BRa_Symbol NVARCHAR(20) NOT NULL,
    BRa_Akronim NVARCHAR(20) NOT NULL
)
GO
CREATE TABLE CDN.BnkZapisy (
    BZp_BZpID INT IDENTITY(1,1) PRIMARY KEY,
    BZp_NumerPelny NVARCHAR(50) NULL,
    BZp_BRaID INT NULL,
    BZp_DDfId INT NULL,
    BZp_DataDok DATETIME NULL,
    BZp_Kwota DECIMAL(15,2) NOT NULL DEFAULT 0
)
GO
