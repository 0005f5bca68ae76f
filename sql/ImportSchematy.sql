-- Schematy importu (DokumentLibraryCore.dsSchematyImportu), w bazie ERP.
-- Isc_Rodzaj: RodzajSchematu (1 dokumenty, 2 zadania CRM, 3 rejestr VAT, 4 kasa, 5 dekrety, 6 rejestry VAT księgowe,
-- 7 załączniki, 8 cechy, 9 delegacje, 10 umowy pracowników, 11 dodatki pracowników, 12 korekty zamówień).
-- Isc_Domyslny: SchematDomyslny (0 brak, 1 dokumenty, 2 mechanizmy, 3 korekty na zamówienia, 4 plany, 5 EDI).
-- Isc_ImpNagQuery + ' where ' + Isc_ImpNagCond: wiersze źródła w bazie integracyjnej (Isc_DB; puste = baza ERP).
-- Isc_PostQuery: zapis wyniku w źródle, parametry @Id, @ErpId, @Numer, @Status, @Blad.
CREATE TABLE dbo.ImportSchematy (
    Isc_Id INT NOT NULL PRIMARY KEY,
    Isc_Name NVARCHAR(100) NOT NULL,
    Isc_Rodzaj INT NOT NULL,
    Isc_Domyslny INT NOT NULL DEFAULT 0,
    Isc_Parm1 NVARCHAR(400) NULL,
    Isc_Parm2 NVARCHAR(400) NULL,
    Isc_Parm3 NVARCHAR(400) NULL,
    Isc_PreQuery NVARCHAR(MAX) NULL,
    Isc_Serwer NVARCHAR(100) NULL,
    Isc_DB NVARCHAR(100) NULL,
    Isc_User NVARCHAR(100) NULL,
    Isc_Passwd NVARCHAR(100) NULL,
    Isc_ImpNagQuery NVARCHAR(MAX) NULL,
    Isc_ImpNagCond NVARCHAR(MAX) NULL,
    Isc_ImpElemQuery NVARCHAR(MAX) NULL,
    Isc_ImpElemCond NVARCHAR(MAX) NULL,
    Isc_PostQuery NVARCHAR(MAX) NULL,
    Isc_ImpRodzaj INT NOT NULL DEFAULT 0,
    Isc_ImpTyp INT NOT NULL DEFAULT 0,
    Isc_ImpKnt INT NOT NULL DEFAULT 0,
    Isc_ImpMag INT NOT NULL DEFAULT 0,
    Isc_ImpDDF INT NOT NULL DEFAULT 0,
    Isc_ImpDokCheckIn INT NOT NULL DEFAULT 0,
    Isc_ImpFpId INT NOT NULL DEFAULT 0
)
GO
