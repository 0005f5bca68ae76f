-- Załączniki do przeniesienia do ERP (schemat rodzaju 7, dsAttachment). Id: id załącznika (w portalu, gdy Isc_Parm1
-- 'AP:<klucz>'); ParentId: id obiektu ERP, do którego trafia (@TrVId); Name: nazwa pliku; FileData: treść pliku
-- (Isc_Parm1 'DB'); ErpId: id nadane w ERP (Isc_PostQuery).
CREATE TABLE dbo.ApiAttachments (
    Id INT NOT NULL PRIMARY KEY,
    ParentId INT NOT NULL,
    Name NVARCHAR(260) NULL,
    FileData VARBINARY(MAX) NULL,
    ErpId INT NOT NULL DEFAULT 0
)
GO
