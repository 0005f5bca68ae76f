-- Dokumenty do przeniesienia do ERP (schemat 16 uruchamiany po zleceniach serwisowych); po imporcie ErpId = id
-- dokumentu w ERP, ErpNumberString = jego numer.
CREATE TABLE dbo.ApiDocuments (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    ErpId INT NOT NULL DEFAULT 0,
    ErpNumberString NVARCHAR(50) NULL
)
GO
