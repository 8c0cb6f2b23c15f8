-- The app's own tables (Entity/MobileContext), in the database that FConnection names.
CREATE TABLE [dbo].[User] (
    [RECno] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [kod] nvarchar(50) NOT NULL,
    [sifre] nvarchar(max) NOT NULL,
    [startform] nvarchar(100) NULL,
    [mikro_no] int NOT NULL,
    [plasiyer] nvarchar(25) NULL,
    [proforma_mesaj] bit NOT NULL,
    [telefon] nvarchar(20) NULL
);

CREATE TABLE [dbo].[Mikro] (
    [RECno] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [sqlserver] nvarchar(100) NULL,
    [version] nvarchar(20) NULL,
    [dbname] nvarchar(100) NULL,
    [sqluser] nvarchar(50) NULL,
    [sqlpassword] nvarchar(50) NULL,
    [kullanici] int NOT NULL
);

CREATE TABLE [dbo].[FastSell] (
    [RECno] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [sqlserver] nvarchar(100) NULL,
    [dbname] nvarchar(100) NULL,
    [sqluser] nvarchar(50) NULL,
    [sqlpassword] nvarchar(50) NULL,
    [kullanici] int NOT NULL
);

CREATE TABLE [dbo].[FastRest] (
    [RECno] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [sqlserver] nvarchar(100) NULL,
    [dbname] nvarchar(100) NULL,
    [sqluser] nvarchar(50) NULL,
    [sqlpassword] nvarchar(50) NULL,
    [kullanici] int NOT NULL
);
