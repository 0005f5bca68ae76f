-- Stand-in for the ERP host program's database (not the ERP's own schema): configuration groups (ProgID CDN.CfgGrupy;
-- Gru_Typ 32 = units of measure), only the columns the code uses.
CREATE TABLE CDN.Grupy (
    Gru_GruId INT IDENTITY(1,1) PRIMARY KEY,
    Gru_Typ INT NOT NULL,
    Gru_Nazwa NVARCHAR(50) NULL,
    Gru_Opis NVARCHAR(255) NULL
)
GO
