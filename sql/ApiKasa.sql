-- Operacje kasowe do przeniesienia do ERP (schemat rodzaju 4, dsKsiOpt.saveCashToERP): KW gdy Direction = -1, inaczej KP,
-- w raporcie kasowym rachunku CashRegistryCode z dnia Date. CustCode: kod kontrahenta; ForSettelment: 1 = rozliczony.
CREATE TABLE dbo.ApiCashOperations (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    CashRegistryCode NVARCHAR(20) NOT NULL,
    Date DATETIME NOT NULL,
    Direction INT NOT NULL,
    CustCode NVARCHAR(50) NULL,
    Value DECIMAL(15,2) NOT NULL,
    Description NVARCHAR(200) NULL,
    ForSettelment INT NOT NULL DEFAULT 0,
    AccountSymbol NVARCHAR(30) NULL,
    DocumentNumber NVARCHAR(60) NULL,
    ErpId INT NOT NULL DEFAULT 0,
    SyncInfo NVARCHAR(200) NULL
)
GO
