-- Powiązania obiektów integracji: ObjectType 1 = zadanie CRM (dbo.ApiCrmTasks.Id), RelObjectType 0 = dokument
-- (dbo.ApiDocuments.Id); z nich dokument bierze zlecenie serwisowe zadania (ErpId).
CREATE TABLE dbo.ApiObjectRelations (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    ObjectId INT NOT NULL,
    ObjectType INT NOT NULL,
    RelObjectId INT NOT NULL,
    RelObjectType INT NOT NULL
)
GO
