-- Stand-in for the ERP host program's database (not the ERP's own schema): document definitions (ProgID
-- CDN.DefinicjeDokumentow; DDf_Klasa = document type as the code uses it: 302 FS, 304 RW, 308 RO, 312 MM), trade and
-- warehouse documents (ProgID CDN.DokumentyHaMag: header CDN.TraNag, elements CDN.TraElem), only the columns that the
-- project's code reads or filters on. A new document stays in the buffer (TrN_Bufor = 1) until it is approved.
CREATE TABLE CDN.DefinicjeDokumentow (
    DDf_DDfID INT IDENTITY(1,1) PRIMARY KEY,
    DDf_Symbol NVARCHAR(20) NOT NULL,
    DDf_Nazwa NVARCHAR(100) NULL,
    DDf_Klasa INT NOT NULL
)
GO
INSERT INTO CDN.DefinicjeDokumentow (DDf_Symbol, DDf_Nazwa, DDf_Klasa) VALUES ('FS', 'Faktura sprzedaży', 302)
INSERT INTO CDN.DefinicjeDokumentow (DDf_Symbol, DDf_Nazwa, DDf_Klasa) VALUES ('RW', 'Rozchód wewnętrzny', 304)
INSERT INTO CDN.DefinicjeDokumentow (DDf_Symbol, DDf_Nazwa, DDf_Klasa) VALUES ('RO', 'Rezerwacja odbiorcy', 308)
INSERT INTO CDN.DefinicjeDokumentow (DDf_Symbol, DDf_Nazwa, DDf_Klasa) VALUES ('MM', 'Przesunięcie międzymagazynowe', 312)
-- service order definition (class 900)
INSERT INTO CDN.DefinicjeDokumentow (DDf_Symbol, DDf_Nazwa, DDf_Klasa) VALUES ('ZS', 'Zlecenie serwisowe', 900)
GO
CREATE TABLE CDN.TraNag (
    TrN_TrNId INT IDENTITY(1,1) PRIMARY KEY,
    TrN_NumerPelny NVARCHAR(50) NULL,
    TrN_TypDokumentu INT NOT NULL DEFAULT 0,
    TrN_DDfId INT NULL,
    TrN_Bufor INT NOT NULL DEFAULT 1,
    TrN_Anulowany INT NOT NULL DEFAULT 0,
    TrN_Korekta INT NOT NULL DEFAULT 0,
    TrN_PodId INT NULL,
    TrN_MagZrdId INT NULL,
    TrN_DataDok DATETIME NULL,
    TrN_NumerObcy NVARCHAR(40) NULL,
    TrN_Opis NVARCHAR(1024) NULL,
    TrN_NrListuPrzewozowego NVARCHAR(100) NULL,
    TrN_eSklepKodPaczkomatuPodst NVARCHAR(40) NULL,
    TrN_TS_Mod DATETIME NULL
)
GO
CREATE TABLE CDN.TraElem (
    TrE_TrEId INT IDENTITY(1,1) PRIMARY KEY,
    TrE_TrNId INT NOT NULL,
    TrE_Lp INT NOT NULL DEFAULT 0,
    TrE_TwrId INT NULL,
    TrE_Ilosc DECIMAL(15,4) NOT NULL DEFAULT 0,
    TrE_Cena DECIMAL(15,4) NOT NULL DEFAULT 0
)
GO
