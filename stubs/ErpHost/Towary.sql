-- Stand-in for the ERP host program's database (not the ERP's own schema): products (ProgID CDN.Towary) and their extra
-- EAN codes, stocks per warehouse (TwrIlosci) and prices by number (TwrCeny, 1 = purchase price; Twr_TwCNumer = the
-- product's default price), only the columns that the project's code reads or filters on.
CREATE TABLE CDN.Towary (
    Twr_TwrId INT IDENTITY(1,1) PRIMARY KEY,
    Twr_Kod NVARCHAR(50) NULL,
    Twr_Nazwa NVARCHAR(255) NULL,
    Twr_KodDostawcy NVARCHAR(50) NULL,
    Twr_EAN NVARCHAR(40) NULL,
    Twr_JM NVARCHAR(20) NULL,
    Twr_Typ INT NOT NULL DEFAULT 1,
    Twr_Produkt INT NOT NULL DEFAULT 0,
    Twr_TwGGIDNumer INT NULL,
    Twr_TwCNumer INT NOT NULL DEFAULT 2
)
GO
CREATE TABLE CDN.TwrEan (
    TwE_TwEId INT IDENTITY(1,1) PRIMARY KEY,
    TwE_TwrId INT NOT NULL,
    TwE_EAN NVARCHAR(40) NOT NULL
)
GO
CREATE TABLE CDN.TwrIlosci (
    TwI_TwIId INT IDENTITY(1,1) PRIMARY KEY,
    TwI_TwrId INT NOT NULL,
    TwI_MagId INT NOT NULL,
    TwI_Ilosc DECIMAL(15,4) NOT NULL DEFAULT 0
)
GO
CREATE TABLE CDN.TwrCeny (
    TwC_TwCId INT IDENTITY(1,1) PRIMARY KEY,
    TwC_TwrId INT NOT NULL,
    TwC_TwCNumer INT NOT NULL,
    TwC_Nazwa NVARCHAR(50) NULL,
    TwC_Wartosc DECIMAL(15,4) NOT NULL DEFAULT 0
)
GO
-- Product groups (ProgID CDN.TwrGrupy), a product's group entries (collection Towar.Grupy) and the price types (number =
-- DfC_DfCId) that a new product gets in its prices (collection Towar.Ceny).
CREATE TABLE CDN.TwrGrupy (
    TwG_GIDNumer INT IDENTITY(1,1) PRIMARY KEY,
    TwG_Kod NVARCHAR(50) NOT NULL,
    TwG_Nazwa NVARCHAR(255) NULL
)
GO
CREATE TABLE CDN.TwrGrupyElem (
    TGE_TGEId INT IDENTITY(1,1) PRIMARY KEY,
    TGE_TwrId INT NOT NULL,
    TGE_GIDNumer INT NULL
)
GO
CREATE TABLE CDN.DefCeny (
    DfC_DfCId INT IDENTITY(1,1) PRIMARY KEY,
    DfC_Nazwa NVARCHAR(50) NOT NULL
)
GO
INSERT INTO CDN.DefCeny (DfC_Nazwa) VALUES ('Zakupu')
INSERT INTO CDN.DefCeny (DfC_Nazwa) VALUES ('Detaliczna')
GO
