-- BucketFrequency: per-tank frequency range, interval and segment count (the line controller's BaseTank reads it by TankNo).

CREATE TABLE [dbo].[BucketFrequency](
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [TankNo] int NOT NULL,
    [LowFrequency] int NULL,
    [HighFrequency] int NULL,
    [Interval] int NULL,
    [Length] int NULL
)
GO
