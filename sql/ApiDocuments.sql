-- Dokumenty do przeniesienia do ERP (schemat rodzaju 1, dsDokument.importujWiersz; schemat 16 uruchamiany po zleceniach
-- serwisowych): kolumny nagłówka o nazwach pól dsDokument (Seller* = kontrahent), pozycje w dbo.ApiDocumentElements.
-- Po imporcie ErpId = id dokumentu w ERP, ErpNumberString = jego numer.
CREATE TABLE dbo.ApiDocuments (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    InvoiceNumber NVARCHAR(50) NULL,
    SellerId INT NOT NULL DEFAULT 0,
    SellerTaxID NVARCHAR(20) NULL,
    SellerName NVARCHAR(255) NULL,
    SellerILN NVARCHAR(20) NULL,
    SellerCode NVARCHAR(50) NULL,
    SellerStreetAndNumber NVARCHAR(100) NULL,
    SellerPostalCode NVARCHAR(10) NULL,
    SellerCityName NVARCHAR(50) NULL,
    SellerCountry NVARCHAR(50) NULL,
    SellerAccountNumber NVARCHAR(50) NULL,
    ErpId INT NOT NULL DEFAULT 0,
    ErpNumberString NVARCHAR(50) NULL
)
GO
-- Pozycje dokumentów (Isc_ImpElemQuery, warunek np. DocumentId = @Id): kolumny o nazwach kolumn dsDokument.Elements.
CREATE TABLE dbo.ApiDocumentElements (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    DocumentId INT NOT NULL,
    EAN NVARCHAR(40) NULL,
    Code NVARCHAR(50) NULL,
    Name NVARCHAR(255) NULL,
    UnitOfMeasure NVARCHAR(20) NULL,
    TaxRate DECIMAL(5,2) NOT NULL DEFAULT 0,
    InvoiceQuantity DECIMAL(15,4) NOT NULL DEFAULT 0,
    InvoiceUnitNetPrice DECIMAL(15,4) NOT NULL DEFAULT 0
)
GO
