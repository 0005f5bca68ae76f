-- Stand-in for the ERP host program's database (not the ERP's own schema): contractors (ProgID CDN.Kontrahenci),
-- only the columns that the project's code reads or filters on.
CREATE TABLE CDN.Kontrahenci (
    Knt_KntId INT IDENTITY(1,1) PRIMARY KEY,
    Knt_Kod NVARCHAR(50) NULL,
    Knt_Nazwa1 NVARCHAR(255) NULL,
    Knt_NIP NVARCHAR(20) NULL,
    Knt_NipE NVARCHAR(20) NULL,
    Knt_GLN NVARCHAR(20) NULL,
    Knt_EMail NVARCHAR(255) NULL,
    Knt_Miasto NVARCHAR(50) NULL,
    Knt_Telefon NVARCHAR(30) NULL,
    Knt_Nieaktywny INT NOT NULL DEFAULT 0
)
GO
