-- Stand-in ERP database: currencies (ProgID CDN.Waluty).
CREATE TABLE CDN.WalNazwy (
    WNa_WNaId INT IDENTITY(1,1) PRIMARY KEY,
    WNa_Symbol NVARCHAR(3) NOT NULL
)
GO
