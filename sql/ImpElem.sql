-- Dziennik importu księgowego (DokumentLibrary.dsKsiegowosc): jeden wiersz na dokument źródła przesłany do ERP.
-- ImE_ImpId: sesja importu, ImE_Rodzaj: RodzajImportu (0 dekrety, 1 rejestry VAT), ImE_Stan: StanImportu
-- (0 nowy, 1 pominięty, 2 wycofany), ImE_DokId: id dokumentu źródła, ImE_OptimaId: id w ERP.
CREATE TABLE dbo.ImpElem (
    ImE_Id INT IDENTITY(1,1) PRIMARY KEY,
    ImE_ImpId INT NOT NULL DEFAULT 0,
    ImE_Rodzaj INT NOT NULL,
    ImE_DokId INT NOT NULL,
    ImE_OptimaId INT NOT NULL DEFAULT 0,
    ImE_Stan INT NOT NULL DEFAULT 0,
    ImE_TSImport DATETIME NOT NULL DEFAULT GETDATE()
)
GO
-- Mapowanie symboli dzienników źródła na dzienniki ERP (dsKsiegowosc.getMapDziennik); brak wiersza = ten sam symbol.
CREATE TABLE dbo.MapDziennikow (
    MaD_Rodzaj INT NOT NULL,
    MaD_Zrodlo NVARCHAR(20) NOT NULL,
    MaD_Symbol NVARCHAR(20) NOT NULL
)
GO
