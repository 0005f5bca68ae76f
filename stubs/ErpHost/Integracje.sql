-- Stand-in for the ERP host program's database (not the ERP's own schema): the recipient of a document (property
-- Odbiorca), relations source document → derived document (CDN.SerwisHaMag.AgregujDokumenty2) and currencies
-- (ProgID CDN.Waluty), only the columns that the project's code reads or filters on.
ALTER TABLE CDN.TraNag ADD TrN_OdbId INT NULL
GO
CREATE TABLE CDN.TraNagRelacje (
    TrR_TrRId INT IDENTITY(1,1) PRIMARY KEY,
    TrR_TrNId INT NOT NULL,
    TrR_FaId INT NOT NULL,
    TrR_FaTyp INT NOT NULL
)
GO
CREATE TABLE CDN.Waluty (
    WNa_WNaId INT IDENTITY(1,1) PRIMARY KEY,
    WNa_Symbol NVARCHAR(3) NOT NULL
)
GO
INSERT INTO CDN.Waluty (WNa_Symbol) VALUES ('EUR')
GO
