-- Stand-in ERP database: employees (CDN.Pracownicy), their contracts (Umowy) and payouts (CDNWyplaty.Wyplaty) with
-- payroll elements (WPE_Typ = element type, compared with the type the import names).
CREATE TABLE CDN.Pracownicy (
    Pra_PraId INT IDENTITY(1,1) PRIMARY KEY,
    Pra_Kod NVARCHAR(20) NOT NULL
)
GO
CREATE TABLE CDN.Umowy (
    UMW_UmwId INT IDENTITY(1,1) PRIMARY KEY,
    UMW_PraId INT NOT NULL,
    UMW_NumerPelny NVARCHAR(50) NULL,
    UMW_OkresDo DATETIME NULL,
    UMW_Brutto DECIMAL(15,2) NOT NULL DEFAULT 0
)
GO
CREATE TABLE CDN.Wyplaty (
    WPL_WplId INT IDENTITY(1,1) PRIMARY KEY,
    WPL_PraId INT NOT NULL,
    WPL_LplId INT NOT NULL,
    WPL_Miesiac INT NOT NULL,
    WPL_Rok INT NOT NULL
)
GO
CREATE TABLE CDN.WypElementy (
    WPE_WpeId INT IDENTITY(1,1) PRIMARY KEY,
    WPE_WplId INT NOT NULL,
    WPE_Typ INT NOT NULL,
    WPE_Wartosc DECIMAL(15,2) NOT NULL DEFAULT 0
)
GO
