-- Formulas: recipe header, recipe groups, recipe lines.
-- t_MFG_Formula holds the columns every part uses: Formulas saves GUID/FormulaCode/FormulaName/FormulaGroupNo/MachineCode,
-- Reports reads GUID/FormulaCode/FormulaName/ProductNo/CreateTime (t_MFG_WorkOrder.FormulaGUID = t_MFG_Formula.GUID).
-- t_MFG_FormulaDetail holds one recipe line per channel (the line controller's recipe rows: ChannelNo 'NO.nn', MaterialNo, SetValue, Tolerance, Drop).

CREATE TABLE [dbo].[t_MFG_FormulaGroup](
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [GroupNo] nvarchar(50) NOT NULL
)
GO

CREATE TABLE [dbo].[t_MFG_Formula](
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [GUID] nvarchar(50) NOT NULL,
    [FormulaCode] nvarchar(50) NOT NULL,
    [FormulaName] nvarchar(100) NULL,
    [FormulaGroupNo] nvarchar(50) NULL,
    [MachineCode] nvarchar(50) NULL,
    [ProductNo] nvarchar(50) NULL,
    [CreateTime] datetime NOT NULL DEFAULT (getdate())
)
GO

CREATE TABLE [dbo].[t_MFG_FormulaDetail](
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [FormulaGUID] nvarchar(50) NOT NULL,
    [ChannelNo] nvarchar(20) NULL,
    [MaterialNo] nvarchar(50) NULL,
    [SetValue] decimal(18,3) NULL,
    [Tolerance] decimal(18,3) NULL,
    [Drop] decimal(18,3) NULL
)
GO
