-- Reports and the login part (MenuAuthority): users, the menu numbers granted to each, shifts.
-- The seeded user admin (password admin) is granted the report launcher's 16 menus and the host's M030, M041, M070.

CREATE TABLE [dbo].[org_user](
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [UserNo] nvarchar(50) NOT NULL,
    [UserName] nvarchar(50) NOT NULL,
    [Password] nvarchar(50) NOT NULL DEFAULT ('')
)
GO

CREATE TABLE [dbo].[org_usermenu](
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [UserNo] nvarchar(50) NOT NULL,
    [MenuNo] nvarchar(20) NOT NULL
)
GO

CREATE TABLE [dbo].[t_BAS_Shifts](
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Guid] nvarchar(50) NOT NULL,
    [ShiftNo] nvarchar(20) NULL,
    [IsEffect] int NOT NULL DEFAULT (1),
    [Corp] nvarchar(50) NULL,
    [MachineID] int NULL
)
GO

CREATE TABLE [dbo].[t_BAS_ShiftsEntry](
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ShiftGuid] nvarchar(50) NOT NULL,
    [ShiftName] nvarchar(50) NULL,
    [StartTime] nvarchar(8) NULL,
    [EndTime] nvarchar(8) NULL,
    [StartTimeMinutes] int NULL,
    [EndTimeMinutes] int NULL
)
GO

INSERT INTO [dbo].[org_user]([UserNo],[UserName],[Password]) VALUES ('admin','admin','admin')
GO

INSERT INTO [dbo].[org_usermenu]([UserNo],[MenuNo]) VALUES
('admin','M013'),('admin','M014'),('admin','M015'),('admin','M016'),('admin','M017'),('admin','M018'),
('admin','M019'),('admin','M020'),('admin','M071'),('admin','M072'),('admin','M040'),('admin','M047'),
('admin','M054'),('admin','M058'),('admin','M055'),('admin','M056'),
('admin','M030'),('admin','M041'),('admin','M070')
GO
