-- Źródło importu księgowego (schematy rodzaju 5 dekrety i 6 rejestry VAT księgowe): nagłówki i pozycje.
-- Dokument już zapisany w dbo.ImpElem nie jest importowany drugi raz; nowy wiersz z tym samym identyfikatorem
-- księgowym zastępuje dokument zaimportowany wcześniej (widoki dbo.Powtorka*NagImpView).
CREATE TABLE dbo.ApiDekretyNag (
    DeN_DeNId INT IDENTITY(1,1) PRIMARY KEY,
    DeN_OObId INT NOT NULL DEFAULT 1,
    DeN_Dziennik NVARCHAR(20) NULL,
    DeN_DataDok DATETIME NULL,
    DeN_DataOpe DATETIME NULL,
    DeN_DataWys DATETIME NULL,
    DeN_Dokument NVARCHAR(50) NULL,
    DeN_IdentKsieg NVARCHAR(50) NULL,
    DeN_Kategoria NVARCHAR(50) NULL,
    DeN_Storno INT NOT NULL DEFAULT 0
)
GO
CREATE TABLE dbo.ApiDekretyElem (
    DeE_DeEId INT IDENTITY(1,1) PRIMARY KEY,
    DeE_DeNId INT NOT NULL,
    DeE_Dokument NVARCHAR(50) NULL,
    DeE_KontoWn NVARCHAR(30) NULL,
    DeE_KontoMa NVARCHAR(30) NULL,
    DeE_Kwota DECIMAL(15,2) NOT NULL DEFAULT 0,
    DeE_Kategoria NVARCHAR(100) NULL,
    DeE_Waluta NVARCHAR(3) NULL,
    DeE_KwotaWal DECIMAL(15,2) NOT NULL DEFAULT 0,
    DeE_KursWal DECIMAL(15,4) NOT NULL DEFAULT 0,
    DeE_Rozrachunki INT NOT NULL DEFAULT 0
)
GO
CREATE TABLE dbo.ApiRejestryVatNag (
    VaN_VaNID INT IDENTITY(1,1) PRIMARY KEY,
    VaN_Typ INT NOT NULL DEFAULT 1,
    VaN_Rejestr NVARCHAR(20) NULL,
    VaN_Dokument NVARCHAR(50) NULL,
    VaN_IdentKsieg NVARCHAR(50) NULL,
    VaN_KntNip NVARCHAR(20) NULL,
    VaN_KntKod NVARCHAR(50) NULL,
    VaN_DeklRokMies INT NOT NULL DEFAULT 0,
    VaN_DataWys DATETIME NULL,
    VaN_DataZap DATETIME NULL,
    VaN_DataOpe DATETIME NULL,
    VaN_TerminPlatn DATETIME NULL,
    VaN_FPNazwa NVARCHAR(50) NULL,
    VaN_Kategoria NVARCHAR(100) NULL,
    VaN_RozliczacVat7 INT NOT NULL DEFAULT 1,
    VaN_RozliczacVatUE INT NOT NULL DEFAULT 0,
    VaN_Rolnik INT NOT NULL DEFAULT 0,
    VaN_Finalny INT NOT NULL DEFAULT 0,
    VaN_Fiskalna INT NOT NULL DEFAULT 0,
    VaN_Export INT NOT NULL DEFAULT 0,
    VaN_Detal INT NOT NULL DEFAULT 0,
    VaN_Korekta INT NOT NULL DEFAULT 0,
    VaN_KorektaDo NVARCHAR(50) NULL,
    VaN_KorektaVAT INT NOT NULL DEFAULT 0
)
GO
CREATE TABLE dbo.ApiRejestryVatElem (
    VaT_VaTID INT IDENTITY(1,1) PRIMARY KEY,
    VaT_VaNID INT NOT NULL,
    VaT_Kategoria NVARCHAR(50) NULL,
    VaT_KatOpis NVARCHAR(100) NULL,
    VaT_RodzajZakupu INT NOT NULL DEFAULT 0,
    VaT_Flaga INT NOT NULL DEFAULT 2,
    VaT_Stawka DECIMAL(5,2) NOT NULL DEFAULT 23,
    VaT_Netto DECIMAL(15,2) NOT NULL DEFAULT 0,
    VaT_VAT DECIMAL(15,2) NOT NULL DEFAULT 0,
    VaT_Odliczenia INT NOT NULL DEFAULT 1,
    VaT_WartoscZak DECIMAL(15,2) NOT NULL DEFAULT 0
)
GO
-- Dokumenty źródła wysłane ponownie: nowy wiersz (NewDokId) o identyfikatorze księgowym dokumentu już
-- zaimportowanego (ImE_Id: jego wiersz w dzienniku importu, ImE_OptimaId: dokument w ERP, ImE_TSImport: jego zapis
-- w ERP przy imporcie, ImE_TSOptima: jego ostatnia zmiana w ERP).
CREATE VIEW dbo.PowtorkaDekNagImpView AS
SELECT i.ImE_Id, n.DeN_IdentKsieg AS IdentyfikatorKsiegowy, n.DeN_DeNId AS NewDokId, d.DeN_DeNId AS ImE_OptimaId,
    d.DeN_TSZal AS ImE_TSImport, d.DeN_TSMod AS ImE_TSOptima
FROM dbo.ApiDekretyNag n
JOIN dbo.ApiDekretyNag s ON s.DeN_IdentKsieg = n.DeN_IdentKsieg AND s.DeN_DeNId <> n.DeN_DeNId
JOIN dbo.ImpElem i ON i.ImE_DokId = s.DeN_DeNId AND i.ImE_Rodzaj = 0 AND i.ImE_Stan = 0
JOIN CDN.DekretyNag d ON d.DeN_IdentKsieg = n.DeN_IdentKsieg
WHERE NOT EXISTS (SELECT 1 FROM dbo.ImpElem x WHERE x.ImE_DokId = n.DeN_DeNId AND x.ImE_Rodzaj = 0)
GO
CREATE VIEW dbo.PowtorkaVatNagImpView AS
SELECT i.ImE_Id, n.VaN_IdentKsieg AS IdentyfikatorKsiegowy, n.VaN_VaNID AS NewDokId, v.VaN_VaNID AS ImE_OptimaId,
    v.VaN_TSZal AS ImE_TSImport, v.VaN_TSMod AS ImE_TSOptima
FROM dbo.ApiRejestryVatNag n
JOIN dbo.ApiRejestryVatNag s ON s.VaN_IdentKsieg = n.VaN_IdentKsieg AND s.VaN_VaNID <> n.VaN_VaNID
JOIN dbo.ImpElem i ON i.ImE_DokId = s.VaN_VaNID AND i.ImE_Rodzaj = 1 AND i.ImE_Stan = 0
JOIN CDN.VatNag v ON v.VaN_VaNID = i.ImE_OptimaId
WHERE NOT EXISTS (SELECT 1 FROM dbo.ImpElem x WHERE x.ImE_DokId = n.VaN_VaNID AND x.ImE_Rodzaj = 1)
GO
