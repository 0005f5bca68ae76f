-- Dziennik importu księgowego (DokumentLibrary.dsKsiegowosc): jeden wiersz na dokument źródła przesłany do ERP.
-- ImE_Rodzaj: RodzajImportu, ImE_Stan: StanImportu, ImE_DokId: id dokumentu źródła, ImE_OptimaId: id w ERP.
CREATE TABLE dbo.ImpElem (
    ImE_ImEId INT IDENTITY(1,1) PRIMARY KEY,
    ImE_Rodzaj INT NOT NULL,
    ImE_DokId INT NOT NULL,
    ImE_OptimaId INT NOT NULL DEFAULT 0,
    ImE_ImpSesja INT NOT NULL DEFAULT 0,
    ImE_Stan INT NOT NULL DEFAULT 0,
    ImE_TSImport DATETIME NOT NULL DEFAULT GETDATE()
)
GO
