-- Stand-in for the ERP host program's database (not the ERP's own schema): warehouses (ProgID CDN.Magazyny), with the
-- firm's main warehouse.
CREATE TABLE CDN.Magazyny (
    Mag_MagId INT IDENTITY(1,1) PRIMARY KEY,
    Mag_Symbol NVARCHAR(20) NOT NULL,
    Mag_Nazwa NVARCHAR(100) NULL,
    Mag_Typ INT NOT NULL DEFAULT 1
)
GO
INSERT INTO CDN.Magazyny (Mag_Symbol, Mag_Nazwa) VALUES ('MAGAZYN', 'Magazyn główny')
GO
