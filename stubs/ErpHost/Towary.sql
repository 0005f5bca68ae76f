-- Stand-in for the ERP host program's database (not the ERP's own schema): products (ProgID CDN.Towary) and their extra
-- EAN codes, only the columns that the project's code reads or filters on.
CREATE TABLE CDN.Towary (
    Twr_TwrId INT IDENTITY(1,1) PRIMARY KEY,
    Twr_Kod NVARCHAR(50) NULL,
    Twr_Nazwa NVARCHAR(255) NULL,
    Twr_KodDostawcy NVARCHAR(50) NULL,
    Twr_EAN NVARCHAR(40) NULL,
    Twr_JM NVARCHAR(20) NULL,
    Twr_Typ INT NOT NULL DEFAULT 1,
    Twr_Produkt INT NOT NULL DEFAULT 0
)
GO
CREATE TABLE CDN.TwrEan (
    TwE_TwEId INT IDENTITY(1,1) PRIMARY KEY,
    TwE_TwrId INT NOT NULL,
    TwE_EAN NVARCHAR(40) NOT NULL
)
GO
