-- Cechy obiektów do przeniesienia do ERP (schemat rodzaju 8).
-- ObiektTyp: 3 kontrahent, 4 towar, 0 dokument, 1 CRM; DefId: definicja atrybutu; ObiektId: id obiektu w ERP.
CREATE TABLE dbo.ApiFeatures (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    ObiektTyp INT NOT NULL,
    DefId INT NOT NULL,
    ObiektId INT NOT NULL,
    Wartosc NVARCHAR(MAX) NULL,
    ErpId INT NOT NULL DEFAULT 0,
    SyncInfo NVARCHAR(200) NULL
)
GO
