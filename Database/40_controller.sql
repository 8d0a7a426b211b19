-- ControllerLib.Business: work orders, weighing records, batch/material barcodes, scale checks,
-- alarms, and the frequency-slope tables of the dosing controller. The reports read the same tables.
-- Flags are int (0/1). Weights are kg. ChannelNo is the bucket label 'NO.nn' (t_BAS_Buckets.BucketNo).
-- t_MFG_WorkOrder.OrderState: 0 waiting, 1 interrupted (remaining batches can run later), 2 in production, 3 finished.

CREATE TABLE [dbo].[t_MFG_WorkOrder](
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [WorkOrderNo] nvarchar(50) NOT NULL,
    [CusWorkOrderNo] nvarchar(50) NULL,
    [ProductNo] nvarchar(50) NULL,
    [FormulaGUID] nvarchar(50) NULL,
    [BatchNum] int NOT NULL DEFAULT (1),
    [OrderState] int NOT NULL DEFAULT (0),
    [IsJump] int NOT NULL DEFAULT (0),
    [JumpWorkOrderNo] nvarchar(50) NULL,
    [BU_Code] nvarchar(50) NULL,
    [Corp] nvarchar(50) NULL,
    [MachineID] int NULL,
    [CreateTime] datetime NOT NULL DEFAULT (getdate())
)
GO

CREATE TABLE [dbo].[t_MFG_WorkOrderCompletionBarcode](
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [WorkOrderNo] nvarchar(50) NULL,
    [Batch] int NULL,
    [BatchWeight] decimal(18,3) NULL,
    [Barcode] nvarchar(100) NULL,
    [FormulaNo] nvarchar(50) NULL,
    [CreateTime] datetime NOT NULL DEFAULT (getdate()),
    [Corp] nvarchar(50) NULL,
    [MachineID] int NULL
)
GO

CREATE TABLE [dbo].[t_MFG_WeighingRecord](
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [WorkOrderNo] nvarchar(50) NULL,
    [Batch] int NULL,
    [ChannelNo] nvarchar(20) NULL,
    [ChannelNo_Sort] int NULL,
    [MaterialNo] nvarchar(50) NULL,
    [MaterialName] nvarchar(100) NULL,
    [SetValue] decimal(18,3) NULL,
    [WeighingValue] decimal(18,3) NULL,
    [IsError] int NOT NULL DEFAULT (0),
    [IsValid] int NOT NULL DEFAULT (1),
    [WeighTime] datetime NOT NULL DEFAULT (getdate()),
    [Corp] nvarchar(50) NULL,
    [MachineID] int NULL
)
GO

CREATE TABLE [dbo].[t_MFG_WeighingRecordBarcode](
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [WorkOrderNo] nvarchar(50) NULL,
    [Batch] int NULL,
    [ChannelNo] nvarchar(20) NULL,
    [MaterialNo] nvarchar(50) NULL,
    [Barcode] nvarchar(100) NULL,
    [WeighingValue] decimal(18,3) NULL,
    [IsValid] int NOT NULL DEFAULT (1),
    [CreateTime] datetime NOT NULL DEFAULT (getdate()),
    [Corp] nvarchar(50) NULL,
    [MachineID] int NULL
)
GO

CREATE TABLE [dbo].[t_MFG_AutoCheckScaleRecord](
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ScaleNo] int NULL,
    [StandardValue] decimal(18,3) NULL,
    [RealValue] decimal(18,3) NULL,
    [Tolerance] decimal(18,3) NULL,
    [StartTime] datetime NULL,
    [EndTime] datetime NULL,
    [CalibrateType] int NULL,
    [IsCalibrate] int NULL,
    [Corp] nvarchar(50) NULL,
    [MachineID] int NULL
)
GO

CREATE TABLE [dbo].[t_MFG_EmptyBucketCheckScale](
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ScaleNo] int NULL,
    [StandardValue] decimal(18,3) NULL,
    [RealValue] decimal(18,3) NULL,
    [Tolerance] decimal(18,3) NULL,
    [StartTime] datetime NULL,
    [EndTime] datetime NULL,
    [Corp] nvarchar(50) NULL,
    [MachineID] int NULL
)
GO

-- AlarmGroup E1/E2, AlarmCode = AlarmEnum value, AlarmMsg = the alarm point's LanguageCode.
CREATE TABLE [dbo].[t_SYS_AlarmLog](
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [AlarmGroup] nvarchar(10) NULL,
    [AlarmCode] nvarchar(20) NULL,
    [AlarmMsg] nvarchar(200) NULL,
    [WorkOrderNo] nvarchar(50) NULL,
    [Batch] int NULL,
    [AlarmTime] datetime NOT NULL DEFAULT (getdate()),
    [Corp] nvarchar(50) NULL,
    [MachineID] int NULL
)
GO

CREATE TABLE [dbo].[FrequencySlope](
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Frequency] int NULL,
    [TankNo] int NULL,
    [Slope] float NULL,
    [IsRun] int NULL,
    [SlopePercent] float NULL,
    [Time] int NULL,
    [Speed] int NULL
)
GO

CREATE TABLE [dbo].[FrequencySlopeHistory](
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Frequency] int NULL,
    [WorkOrderNo] nvarchar(100) NULL,
    [Batch] int NULL,
    [TankNo] int NULL,
    [Slope] float NULL,
    [IsRun] int NULL,
    [SlopePercent] float NULL,
    [Time] int NULL,
    [Speed] int NULL,
    [CreateTime] datetime NOT NULL DEFAULT (getdate())
)
GO

CREATE TABLE [dbo].[InchRecord](
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [HGroup] nvarchar(50) NULL,
    [RNum] int NULL,
    [InchOn] float NULL,
    [Weight] float NULL,
    [CreateTime] datetime NOT NULL DEFAULT (getdate())
)
GO
