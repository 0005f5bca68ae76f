-- Stand-in for the ERP host program's database (not the ERP's own schema): cash/bank registers (ProgID CDN.Rachunki;
-- the ERP's default cash register KASA), their reports (CDN.RaportyKB: BRp_DataDok opening, BRp_DataZam closing date,
-- NULL while open) and entries (CDN.ZapisyKB: a KP or KW by its document definition), only the columns that the project's
-- code reads or filters on, and those that show what an import stored.
INSERT INTO CDN.DefinicjeDokumentow (DDf_Symbol, DDf_Nazwa, DDf_Klasa) VALUES ('KP', 'Kasa przyjmie', 0)
INSERT INTO CDN.DefinicjeDokumentow (DDf_Symbol, DDf_Nazwa, DDf_Klasa) VALUES ('KW', 'Kasa wypłaci', 0)
GO
CREATE TABLE CDN.BnkRachunki (
    BRa_BRaID INT IDENTITY(1,1) PRIMARY KEY,
    BRa_Symbol NVARCHAR(20) NOT NULL,
    BRa_Akronim NVARCHAR(20) NOT NULL
)
GO
INSERT INTO CDN.BnkRachunki (BRa_Symbol, BRa_Akronim) VALUES ('KASA', 'KASA')
GO
CREATE TABLE CDN.BnkRaporty (
    BRp_BRpID INT IDENTITY(1,1) PRIMARY KEY,
    BRp_BRaID INT NULL,
    BRp_NumerPelny NVARCHAR(40) NULL,
    BRp_DataDok DATETIME NULL,
    BRp_DataZam DATETIME NULL
)
GO
CREATE TABLE CDN.BnkZapisy (
    BZp_BZpID INT IDENTITY(1,1) PRIMARY KEY,
    BZp_BRpID INT NULL,
    BZp_BRaID INT NULL,
    BZp_DDfId INT NULL,
    BZp_PodmiotID INT NULL,
    BZp_NumerPelny NVARCHAR(40) NULL,
    BZp_NumerObcy NVARCHAR(60) NULL,
    BZp_DataDok DATETIME NULL,
    BZp_Kwota DECIMAL(15,2) NOT NULL DEFAULT 0,
    BZp_Opis NVARCHAR(200) NULL,
    BZp_Rozliczono INT NOT NULL DEFAULT 0
)
GO
