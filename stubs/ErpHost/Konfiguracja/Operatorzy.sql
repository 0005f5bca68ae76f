-- Stand-in for the ERP host program's configuration database CDN_KNF_Konfiguracja (not the ERP's own schema):
-- operators, read by the stand-in Login (OperatorParam) and by dsUprawnienia. Operator 1 is the one ErpHost logs in as.
CREATE TABLE CDN.Operatorzy (
    Ope_OpeID INT IDENTITY(1,1) PRIMARY KEY,
    Ope_Kod NVARCHAR(20) NOT NULL,
    Ope_Nazwisko NVARCHAR(100) NULL
)
GO
INSERT INTO CDN.Operatorzy (Ope_Kod, Ope_Nazwisko) VALUES ('ADMIN', 'Administrator')
GO
