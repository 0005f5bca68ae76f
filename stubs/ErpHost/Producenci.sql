-- Stand-in for the ERP host program's database (not the ERP's own schema): producers of serviced devices, read by
-- optimaEdi.dsUprawnienia (technician permissions).
CREATE TABLE CDN.Producenci (
    Prd_PrdId INT IDENTITY(1,1) PRIMARY KEY,
    Prd_Kod NVARCHAR(50) NOT NULL
)
GO
