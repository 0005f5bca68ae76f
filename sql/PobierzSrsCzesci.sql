-- Części zlecenia serwisowego dla dokumentu RW (dsCrmTaskOpt.WczytajCzesci: exec CDN.PobierzSrsCzesci id, 0, ',').
CREATE PROCEDURE CDN.PobierzSrsCzesci @SrZId INT, @Status INT, @Separator NVARCHAR(5)
AS
SELECT SrC_SrCId, SrC_TwrKod, SrC_MagId, SrC_Ilosc, SrC_CenaNetto, SrC_Stawka FROM CDN.SrsCzesci WHERE SrC_SrZId = @SrZId
GO
