-- Relacje części zlecenia serwisowego z pozycjami dokumentu wydanego do zlecenia (dsCrmTaskOpt.UtworzRwDlaZlecenia, po
-- zapisie RW i relacji z pozycji: exec CDN.SrsZapiszRelacjeAuto zlecenieId, dokRwId, 304). Zapisuje relację 902 -> @Typ
-- (CDN.TraElemRelacje) każdej pozycji dokumentu @TrNId, która jeszcze jej nie ma: n-ta część zlecenia (w kolejności
-- SrC_SrCId, jak z CDN.PobierzSrsCzesci) to pozycja o Lp = n z tym samym towarem.
CREATE PROCEDURE CDN.SrsZapiszRelacjeAuto @SrZId INT, @TrNId INT, @Typ INT
AS
INSERT INTO CDN.TraElemRelacje (TER_ParentTyp, TER_ParentId, TER_ChildTyp, TER_ChildId, TER_Flaga)
SELECT 902, c.SrC_SrCId, @Typ, e.TrE_TrEId, 0
FROM CDN.SrsCzesci c
JOIN CDN.TraElem e ON e.TrE_TrNId = @TrNId AND e.TrE_TwrId = c.SrC_TwrId
    AND e.TrE_Lp = (SELECT COUNT(*) FROM CDN.SrsCzesci p WHERE p.SrC_SrZId = @SrZId AND p.SrC_SrCId <= c.SrC_SrCId)
WHERE c.SrC_SrZId = @SrZId
    AND NOT EXISTS (SELECT 1 FROM CDN.TraElemRelacje r WHERE r.TER_ChildTyp = @Typ AND r.TER_ChildId = e.TrE_TrEId)
GO
