-- Konta "czwórki" (zespół 4, koszty rodzajowe) w ustawieniach księgowych ERP: schematy dekretów, kręgi kosztów i grupy
-- kosztów, po jednym wierszu na konto (dsKsiegowoscOpt.dodajSchematyDekretow4ki / dodajKregiKosztow4ki /
-- dodajGrupyKosztow4ki). @konto: numer jednego konta; wersje "Czworki": wszystkie konta zaczynające się od 4.
-- Konto, które już ma swój wiersz, jest pomijane.
CREATE PROCEDURE [CDN].[SchematDekret4ka] @konto NVARCHAR(30)
AS
BEGIN
    INSERT INTO CDN.DekSchematy (DSc_Symbol, DSc_Nazwa, DSc_AccId)
    SELECT k.Acc_Numer, k.Acc_Nazwa, k.Acc_AccId FROM CDN.Konta k
    WHERE k.Acc_Numer = @konto AND NOT EXISTS (SELECT 1 FROM CDN.DekSchematy s WHERE s.DSc_AccId = k.Acc_AccId)
END
GO
CREATE PROCEDURE [CDN].[SchematDekretCzworki]
AS
BEGIN
    INSERT INTO CDN.DekSchematy (DSc_Symbol, DSc_Nazwa, DSc_AccId)
    SELECT k.Acc_Numer, k.Acc_Nazwa, k.Acc_AccId FROM CDN.Konta k
    WHERE k.Acc_Numer LIKE '4%' AND NOT EXISTS (SELECT 1 FROM CDN.DekSchematy s WHERE s.DSc_AccId = k.Acc_AccId)
END
GO
CREATE PROCEDURE [CDN].[KragKosztow4ka] @konto NVARCHAR(30), @OO INT
AS
BEGIN
    INSERT INTO CDN.KregiKosztow (KKo_OObId, KKo_Symbol, KKo_Nazwa, KKo_AccId)
    SELECT k.Acc_OObId, k.Acc_Numer, k.Acc_Nazwa, k.Acc_AccId FROM CDN.Konta k
    WHERE k.Acc_OObId = @OO AND k.Acc_Numer = @konto
      AND NOT EXISTS (SELECT 1 FROM CDN.KregiKosztow s WHERE s.KKo_AccId = k.Acc_AccId)
END
GO
CREATE PROCEDURE [CDN].[KregiKosztowCzworki] @OO INT
AS
BEGIN
    INSERT INTO CDN.KregiKosztow (KKo_OObId, KKo_Symbol, KKo_Nazwa, KKo_AccId)
    SELECT k.Acc_OObId, k.Acc_Numer, k.Acc_Nazwa, k.Acc_AccId FROM CDN.Konta k
    WHERE k.Acc_OObId = @OO AND k.Acc_Numer LIKE '4%'
      AND NOT EXISTS (SELECT 1 FROM CDN.KregiKosztow s WHERE s.KKo_AccId = k.Acc_AccId)
END
GO
CREATE PROCEDURE [CDN].[GrupaKosztów4ka] @konto NVARCHAR(30), @OO INT
AS
BEGIN
    INSERT INTO CDN.GrupyKosztow (GKo_OObId, GKo_Symbol, GKo_Nazwa, GKo_AccId)
    SELECT k.Acc_OObId, k.Acc_Numer, k.Acc_Nazwa, k.Acc_AccId FROM CDN.Konta k
    WHERE k.Acc_OObId = @OO AND k.Acc_Numer = @konto
      AND NOT EXISTS (SELECT 1 FROM CDN.GrupyKosztow s WHERE s.GKo_AccId = k.Acc_AccId)
END
GO
CREATE PROCEDURE [CDN].[GrupyKosztówCzworki] @OO INT
AS
BEGIN
    INSERT INTO CDN.GrupyKosztow (GKo_OObId, GKo_Symbol, GKo_Nazwa, GKo_AccId)
    SELECT k.Acc_OObId, k.Acc_Numer, k.Acc_Nazwa, k.Acc_AccId FROM CDN.Konta k
    WHERE k.Acc_OObId = @OO AND k.Acc_Numer LIKE '4%'
      AND NOT EXISTS (SELECT 1 FROM CDN.GrupyKosztow s WHERE s.GKo_AccId = k.Acc_AccId)
END
GO
