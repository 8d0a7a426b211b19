-- AWS_V5 base: application settings that Reports.Common.DateFormatConst reads (Reports.BLL B_AppConfig
-- loads every row into Mtd.AppConfigList). Files Database/NN_*.sql are applied in name order.
CREATE TABLE [dbo].[t_SYS_AppConfig](
    [id] [int] IDENTITY(1,1) NOT NULL,
    [GroupCode] [nvarchar](50) NULL,
    [ConfigItem] [nvarchar](100) NOT NULL,
    [ConfigValue] [nvarchar](200) NULL,
    [ConfigTitle] [nvarchar](200) NULL,
    [SerialNumber] [nvarchar](50) NULL,
    [LanguageWordCode] [nvarchar](100) NULL,
    CONSTRAINT [PK_t_SYS_AppConfig] PRIMARY KEY CLUSTERED ([id] ASC)
)
GO
INSERT INTO [dbo].[t_SYS_AppConfig]([GroupCode],[ConfigItem],[ConfigValue],[ConfigTitle],[SerialNumber],[LanguageWordCode]) VALUES
    (N'DateFormat', N'ShowLongDateTimeFormat', N'yyyy-MM-dd HH:mm:ss', N'显示用长日期时间格式', N'1', N'ShowLongDateTimeFormat'),
    (N'DateFormat', N'ShowDateFormat', N'yyyy-MM-dd', N'显示用日期格式', N'2', N'ShowDateFormat'),
    (N'DateFormat', N'ShowTimeFormat', N'HH:mm:ss', N'显示用时间格式', N'3', N'ShowTimeFormat'),
    (N'DateFormat', N'DBDateTimeFormat', N'yyyy-MM-dd HH:mm:ss', N'数据库日期时间格式', N'4', N'DBDateTimeFormat'),
    (N'DateFormat', N'DBDateFormat', N'yyyy-MM-dd', N'数据库日期格式', N'5', N'DBDateFormat')
GO
