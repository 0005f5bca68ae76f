-- Zapisy rejestru VAT do przeniesienia do ERP (schemat rodzaju 3, dsKsi.importujWiersz).
-- Kolumny VaN_*/VaT_* jak pola dsKsi.NaglowkiRow/ElementyRow; Sposob, Termin: płatność zapisu (nazwa formy, termin).
-- VaN_DeklRokMies: okres rozliczenia rrrrmm (0 = brak); VaN_KntNipE: NIP kontrahenta (bez cyfr: kod kontrahenta).
CREATE TABLE dbo.ApiVatEntries (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    VaN_Typ INT NOT NULL DEFAULT 1,
    VaN_Rejestr NVARCHAR(20) NOT NULL,
    VaN_Dokument NVARCHAR(60) NOT NULL,
    VaN_DeklRokMies INT NOT NULL DEFAULT 0,
    VaN_DataWys DATETIME NOT NULL,
    VaN_DataZap DATETIME NOT NULL,
    VaN_DataOpe DATETIME NOT NULL,
    VaN_RozliczacVat7 INT NOT NULL DEFAULT 1,
    VaN_RozliczacVatUE INT NOT NULL DEFAULT 0,
    VaN_Finalny INT NOT NULL DEFAULT 0,
    VaN_Export INT NOT NULL DEFAULT 0,
    VaN_Detal INT NOT NULL DEFAULT 0,
    VaN_Kategoria NVARCHAR(50) NULL,
    VaN_Korekta INT NOT NULL DEFAULT 0,
    VaN_KorektaDo NVARCHAR(60) NULL,
    VaN_KorektaVAT INT NOT NULL DEFAULT 0,
    VaN_Waluta NVARCHAR(3) NULL,
    VaN_KntNipE NVARCHAR(20) NULL,
    VaN_KntNipKraj NVARCHAR(2) NULL,
    VaN_KntNazwa1 NVARCHAR(100) NULL,
    VaN_KntNazwa2 NVARCHAR(100) NULL,
    VaN_KntUlica NVARCHAR(60) NULL,
    VaN_KntNrDomu NVARCHAR(10) NULL,
    VaN_KntNrLokalu NVARCHAR(10) NULL,
    VaN_KntKodPocztowy NVARCHAR(10) NULL,
    VaN_KntMiasto NVARCHAR(60) NULL,
    Sposob NVARCHAR(30) NULL,
    Termin DATETIME NULL,
    ErpId INT NOT NULL DEFAULT 0,
    SyncInfo NVARCHAR(200) NULL
)
GO
-- Elementy zapisu (stawki), NagId = Id zapisu.
CREATE TABLE dbo.ApiVatEntryItems (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    NagId INT NOT NULL,
    VaT_Stawka DECIMAL(5,2) NOT NULL,
    VaT_Flaga INT NOT NULL DEFAULT 2,
    VaT_Netto DECIMAL(15,2) NOT NULL,
    VaT_VAT DECIMAL(15,2) NOT NULL,
    VaT_RodzajZakupu INT NOT NULL DEFAULT 0,
    VaT_Odliczenia INT NOT NULL DEFAULT 0,
    VaT_KatOpis NVARCHAR(50) NULL,
    VaT_Kat2Opis NVARCHAR(50) NULL
)
GO
