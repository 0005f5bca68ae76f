-- Uprawnienia serwisantów (optimaEdi.dsUprawnienia, okno UprawnieniaForm): operator ERP (UpS_OpId = Ope_OpeID z bazy
-- konfiguracyjnej) uprawniony do serwisu urządzeń producenta (UpS_ProdId = CDN.Producenci.Prd_PrdId) do daty ważności.
CREATE TABLE dbo.UprawnieniaSerwisantow (
    UpS_Id INT IDENTITY(1,1) PRIMARY KEY,
    UpS_OpId INT NOT NULL,
    UpS_ProdId INT NOT NULL,
    UpS_DataWaznosci DATETIME NOT NULL,
    UpS_Numer NVARCHAR(50) NULL
)
GO
