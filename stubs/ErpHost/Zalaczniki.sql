-- Stand-in ERP database: attachments stored by the attachment scheme's own SQL (Isc_ImpElemQuery inserts the row and
-- returns its id, Isc_ImpElemCond writes the file); no ProgID.
CREATE TABLE CDN.Zalaczniki (
    Zal_ZalId INT IDENTITY(1,1) PRIMARY KEY,
    Zal_ObiektId INT NOT NULL,
    Zal_OpeId INT NULL,
    Zal_Nazwa NVARCHAR(260) NULL,
    Zal_Plik VARBINARY(MAX) NULL
)
GO
