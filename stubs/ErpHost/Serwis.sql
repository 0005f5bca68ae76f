-- Stand-in for the ERP host program's database (not the ERP's own schema): service orders (ProgID CDN.SrsZlecenia)
-- with their activities (Czynnosci) and parts (Czesci, SrC_Status 0 = not taken from stock yet), devices
-- (CDN.SrsUrzadzenia), CRM contacts (CDN.KONTAKTY), relations of document lines (CDN.TraElemRelacje) and the
-- selections that the ERP hands to external functions (cdn.RptZaznaczenia2); only the columns the code uses.
CREATE TABLE CDN.SrsZlecenia (
    SrZ_SrZId INT IDENTITY(1,1) PRIMARY KEY,
    SrZ_NumerNr INT NOT NULL DEFAULT 0,
    SrZ_NumerPelny NVARCHAR(50) NULL,
    SrZ_DDfId INT NULL,
    SrZ_PodmiotTyp INT NOT NULL DEFAULT 0,
    SrZ_PodmiotId INT NULL,
    SrZ_DataDok DATETIME NULL,
    SrZ_Opis NVARCHAR(MAX) NULL,
    SrZ_SrUId INT NULL,
    SrZ_MagId INT NULL
)
GO
CREATE TABLE CDN.SrsCzynnosci (
    SrY_SrYId INT IDENTITY(1,1) PRIMARY KEY,
    SrY_SrZId INT NOT NULL,
    SrY_TwrId INT NOT NULL,
    SrY_Ilosc DECIMAL(15,4) NOT NULL DEFAULT 0
)
GO
CREATE TABLE CDN.SrsCzesci (
    SrC_SrCId INT IDENTITY(1,1) PRIMARY KEY,
    SrC_SrZId INT NOT NULL,
    SrC_TwrId INT NOT NULL,
    SrC_TwrKod NVARCHAR(50) NULL,
    SrC_Ilosc DECIMAL(15,4) NOT NULL DEFAULT 0,
    SrC_IloscPobierana DECIMAL(15,4) NOT NULL DEFAULT 0,
    SrC_MagId INT NULL,
    SrC_Fakturowac INT NOT NULL DEFAULT 0,
    SrC_Status INT NOT NULL DEFAULT 0,
    SrC_CenaNetto DECIMAL(15,2) NOT NULL DEFAULT 0,
    SrC_Stawka DECIMAL(5,2) NOT NULL DEFAULT 0
)
GO
CREATE TABLE CDN.SrsUrzadzenia (
    SrU_SrUId INT IDENTITY(1,1) PRIMARY KEY,
    SrU_Kod NVARCHAR(50) NULL,
    SrU_Nazwa NVARCHAR(255) NULL
)
GO
CREATE TABLE CDN.Kontakty (
    Kon_KonId INT IDENTITY(1,1) PRIMARY KEY,
    Kon_NumerPelny NVARCHAR(50) NULL,
    Kon_PodmiotId INT NULL,
    Kon_Opis NVARCHAR(MAX) NULL,
    Kon_OpiekunId INT NULL,
    Kon_Zadanie INT NOT NULL DEFAULT 0,
    Kon_Przypomnienie INT NOT NULL DEFAULT 0
)
GO
-- Participants and linked documents of a CRM contact (collections Uczestnicy, Dokumenty of CDN.KONTAKTY).
CREATE TABLE CDN.KontaktyUczestnicy (
    KoU_KoUId INT IDENTITY(1,1) PRIMARY KEY,
    KoU_KonId INT NOT NULL,
    KoU_PodmiotTyp INT NOT NULL DEFAULT 0,
    KoU_PodmiotId INT NOT NULL DEFAULT 0
)
GO
CREATE TABLE CDN.KontaktyDokumenty (
    KoD_KoDId INT IDENTITY(1,1) PRIMARY KEY,
    KoD_KonId INT NOT NULL,
    KoD_DokumentId INT NOT NULL DEFAULT 0,
    KoD_DokumentTyp INT NOT NULL DEFAULT 0,
    KoD_ParentTyp INT NOT NULL DEFAULT 0
)
GO
CREATE TABLE CDN.TraElemRelacje (
    TER_TERId INT IDENTITY(1,1) PRIMARY KEY,
    TER_ParentTyp INT NOT NULL,
    TER_ParentId INT NOT NULL,
    TER_ChildTyp INT NOT NULL,
    TER_ChildId INT NOT NULL,
    TER_Flaga INT NOT NULL DEFAULT 0
)
GO
CREATE TABLE CDN.RptZaznaczenia2 (
    RpZ2_GUID NVARCHAR(50) NOT NULL,
    RPZ2_GIDNumer INT NOT NULL
)
GO
