-- Stand-in for the ERP host program's database (not the ERP's own schema): the recipient of a document (property
-- Odbiorca) and relations source document → derived document (CDN.SerwisHaMag.AgregujDokumenty2), only the columns
-- that the project's code reads or filters on.
ALTER TABLE CDN.TraNag ADD TrN_OdbId INT NULL
GO
CREATE TABLE CDN.TraNagRelacje (
    TrR_TrRId INT IDENTITY(1,1) PRIMARY KEY,
    TrR_TrNId INT NOT NULL,
    TrR_FaId INT NOT NULL,
    TrR_FaTyp INT NOT NULL
)
GO
