-- Stand-in for the ERP host program's database (not the ERP's own schema): production recipes of products
-- (PdR_Ilosc = quantity of the product the recipe makes, PdR_Domyslna = the product's default recipe) and their
-- components (PdS_Ilosc = quantity of the component per recipe), only the columns that the project's code reads.
CREATE TABLE CDN.ProdReceptury (
    PdR_PdRId INT IDENTITY(1,1) PRIMARY KEY,
    PdR_TwrId INT NOT NULL,
    PdR_Ilosc DECIMAL(15,4) NOT NULL DEFAULT 1,
    PdR_Domyslna INT NOT NULL DEFAULT 1
)
GO
CREATE TABLE CDN.ProdSkladniki (
    PdS_PdSId INT IDENTITY(1,1) PRIMARY KEY,
    PdS_PdRId INT NOT NULL,
    PdS_TwrId INT NOT NULL,
    PdS_Ilosc DECIMAL(15,4) NOT NULL DEFAULT 0
)
GO
