-- Stand-in for the ERP host program's database (not the ERP's own schema): payment forms (ProgID CDN.FormyPlatnosci),
-- currencies (CDN.Waluty, CDN.WalNazwy), VAT register entries (ProgID CDN.RejestryVAT: header CDN.VatNag, elements CDN.VatTab), only
-- the columns that the project's code reads or filters on, and those that show what an import stored; VaN_TSZal /
-- VaN_TSMod: when the ERP created / last changed the entry.
CREATE TABLE CDN.FormyPlatnosci (
    FPl_FPlId INT IDENTITY(1,1) PRIMARY KEY,
    FPl_Nazwa NVARCHAR(40) NOT NULL
)
GO
INSERT INTO CDN.FormyPlatnosci (FPl_Nazwa) VALUES ('gotówka')
INSERT INTO CDN.FormyPlatnosci (FPl_Nazwa) VALUES ('przelew')
GO
CREATE TABLE CDN.WalNazwy (
    WNa_WNaId INT IDENTITY(1,1) PRIMARY KEY,
    WNa_Symbol NVARCHAR(3) NOT NULL
)
GO
INSERT INTO CDN.WalNazwy (WNa_Symbol) VALUES ('PLN')
INSERT INTO CDN.WalNazwy (WNa_Symbol) VALUES ('EUR')
GO
CREATE TABLE CDN.VatNag (
    VaN_VaNID INT IDENTITY(1,1) PRIMARY KEY,
    VaN_Typ INT NOT NULL DEFAULT 1,
    VaN_Rejestr NVARCHAR(20) NULL,
    VaN_Dokument NVARCHAR(60) NULL,
    VaN_NumerPelny NVARCHAR(60) NULL,
    VaN_PodID INT NULL,
    VaN_DataWys DATETIME NULL,
    VaN_DataZap DATETIME NULL,
    VaN_DataOpe DATETIME NULL,
    VaN_DeklRokMies INT NOT NULL DEFAULT 0,
    VaN_FPlId INT NULL,
    VaN_Termin DATETIME NULL,
    VaN_TSZal DATETIME NOT NULL DEFAULT GETDATE(),
    VaN_TSMod DATETIME NOT NULL DEFAULT GETDATE()
)
GO
CREATE TABLE CDN.VatTab (
    VaT_VaTID INT IDENTITY(1,1) PRIMARY KEY,
    VaT_VaNID INT NOT NULL,
    VaT_Stawka DECIMAL(5,2) NOT NULL DEFAULT 0,
    VaT_Flaga INT NOT NULL DEFAULT 2,
    VaT_Netto DECIMAL(15,2) NOT NULL DEFAULT 0,
    VaT_VAT DECIMAL(15,2) NOT NULL DEFAULT 0,
    VaT_RodzajZakupu INT NOT NULL DEFAULT 0,
    VaT_Odliczenia INT NOT NULL DEFAULT 0
)
GO
