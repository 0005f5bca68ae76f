-- Korekty zamówień (dsDokumentOpt.ralizacjaKorektyZamowienia): ile z pozycji zamówienia (Kzm_TrNId, Kzm_TrEId)
-- skorygowano pozycją korekty faktury (Kzm_KorId, Kzm_KorEId). Pozostało do korekty = TrE_Ilosc - SUM(Kzm_Ilosc).
CREATE TABLE CDN.KorektyZamowien (
    Kzm_KzmId INT IDENTITY(1,1) PRIMARY KEY,
    Kzm_TrNId INT NOT NULL,
    Kzm_TrEId INT NOT NULL,
    Kzm_KorId INT NOT NULL,
    Kzm_KorEId INT NULL,
    Kzm_Ilosc DECIMAL(15,4) NOT NULL
)
GO
