-- Materials: material master, buckets, bucket stock, barcodes, stock adjustments, operation log.
-- Shared tables (t_BAS_Buckets, t_BAS_BucketStock, t_BAS_MaterialBarcode, t_BAS_Parts, t_SYS_OperationLog)
-- hold the columns every part uses. LineInventory.dbo.* names the same tables (one database);
-- AreaNo/Corp/MachineID are filled only in integrated mode.

CREATE TABLE [dbo].[t_BAS_Parts](
    [PartNo] nvarchar(50) NOT NULL PRIMARY KEY,
    [PartName] nvarchar(100) NULL,
    [PartClass] int NULL,
    [ValidFlag] int NOT NULL DEFAULT (1),
    [UnitBarcodeWeight] decimal(18,3) NULL
)
GO

CREATE TABLE [dbo].[t_BAS_Buckets](
    [BucketNo] nvarchar(20) NOT NULL PRIMARY KEY,
    [PartNo] nvarchar(50) NULL,
    [BucketGroup] nvarchar(10) NULL,
    [Corp] nvarchar(50) NULL,
    [MachineID] int NULL
)
GO

CREATE TABLE [dbo].[t_BAS_BucketStock](
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [BucketNo] nvarchar(20) NULL,
    [MaterialNo] nvarchar(50) NULL,
    [Qty] decimal(18,3) NULL,
    [SignedQty] decimal(18,3) NULL,
    [Validflag] int NOT NULL DEFAULT (1),
    [Barcode] nvarchar(100) NULL,
    [LotNo] nvarchar(50) NULL,
    [CreateTime] datetime NOT NULL DEFAULT (getdate()),
    [AreaNo] int NULL,
    [Corp] nvarchar(50) NULL,
    [MachineID] int NULL
)
GO

CREATE TABLE [dbo].[t_BAS_BucketStockAdjustment](
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [MaterialNo] nvarchar(50) NULL,
    [BucketNo] nvarchar(20) NULL,
    [Qty] decimal(18,3) NULL,
    [AdjustFlag] int NULL,
    [AdjustTime] datetime NOT NULL DEFAULT (getdate()),
    [AreaNo] int NULL,
    [MachineID] int NULL,
    [Corp] nvarchar(50) NULL
)
GO

CREATE TABLE [dbo].[t_BAS_BucketStockWorkOrder](
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [WorkOrderNo] nvarchar(50) NULL,
    [Flag] int NULL,
    [MaterialNo] nvarchar(50) NULL,
    [Qty] decimal(18,3) NULL,
    [MachineID] int NULL,
    [Corp] nvarchar(50) NULL
)
GO

CREATE TABLE [dbo].[t_BAS_MaterialBarcode](
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Barcode] nvarchar(100) NULL,
    [MaterialNo] nvarchar(50) NULL,
    [UnitBarcodeWeight] decimal(18,3) NULL,
    [ExpirationDate] datetime NULL,
    [WorkOrderNo] nvarchar(50) NULL,
    [MaterialIssueNo] nvarchar(50) NULL,
    [LotNo] nvarchar(50) NULL,
    [BeUsed] int NOT NULL DEFAULT (0),
    [CreateTime] datetime NOT NULL DEFAULT (getdate())
)
GO

CREATE TABLE [dbo].[t_SYS_OperationLog](
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [OperatingForm] nvarchar(50) NULL,
    [OperatingType] nvarchar(50) NULL,
    [Operator] nvarchar(50) NULL,
    [OperatingObject] nvarchar(100) NULL,
    [Field] nvarchar(50) NULL,
    [OldValve] nvarchar(max) NULL,
    [NewValue] nvarchar(max) NULL,
    [OperatingTime] datetime NULL
)
GO
