-- Stand-in ERP database: payment forms (ProgID CDN.FormyPlatnosci).
CREATE TABLE CDN.FormyPlatnosci (
    FPl_FPlId INT IDENTITY(1,1) PRIMARY KEY,
    FPl_Nazwa NVARCHAR(50) NOT NULL
)
GO
