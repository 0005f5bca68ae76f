-- Stand-in for the ERP host program's database (not the ERP's own schema): the corrected document of a correction
-- (property OryginalID of CDN.DokumentyHaMag); a correction's lines keep the Lp of the corrected document's lines.
ALTER TABLE CDN.TraNag ADD TrN_ZwrId INT NULL
GO
