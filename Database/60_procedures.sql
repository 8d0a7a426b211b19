-- Stored procedures the reports run (D_Rpt_WeighingRecord). Weights come back in grams.

-- Weighing rows of the work orders and formulas whose codes contain the given text, weighed between the
-- two times (inclusive); report type 1 is the only one: the rows of every other type are none.
CREATE PROCEDURE [dbo].[p_GetWeighingRecord]
    @WorkOrderNo nvarchar(50),
    @FromTime datetime,
    @ToTime datetime,
    @ReportType int,
    @FormulaCode nvarchar(50)
AS
    SELECT r.WorkOrderNo, r.Batch, ISNULL(f.FormulaCode,'') FormulaCode, ISNULL(f.FormulaName,'') FormulaName,
           r.ChannelNo, r.MaterialNo, CAST(r.WeighingValue*1000 AS decimal(10,1)) WeighingValue, r.IsError, r.WeighTime
    FROM [dbo].[t_MFG_WeighingRecord] r
    LEFT JOIN [dbo].[t_MFG_WorkOrder] w ON w.WorkOrderNo = r.WorkOrderNo
    LEFT JOIN [dbo].[t_MFG_Formula] f ON f.GUID = w.FormulaGUID
    WHERE @ReportType = 1 AND r.IsValid = 1 AND r.MaterialNo <> ''
      AND r.WorkOrderNo LIKE '%' + @WorkOrderNo + '%'
      AND ISNULL(f.FormulaCode,'') LIKE '%' + @FormulaCode + '%'
      AND r.WeighTime >= @FromTime AND r.WeighTime <= @ToTime
    ORDER BY r.WorkOrderNo, r.Batch, r.ChannelNo
GO

-- Each material line of the work order's formula: what the work order has weighed of it, and the stock
-- of it in the machine's buckets (NO.01 .. NO.<MachineNum>, not the manual platform 'MT').
CREATE PROCEDURE [dbo].[p_GetWeighingRecordAndStock]
    @WorkOrderNo nvarchar(50),
    @MachineNum int
AS
    SELECT d.ChannelNo, d.MaterialNo, ISNULL(p.PartName,'') PartName, d.SetValue,
           ISNULL((SELECT SUM(r.WeighingValue) FROM [dbo].[t_MFG_WeighingRecord] r
                   WHERE r.WorkOrderNo = w.WorkOrderNo AND r.MaterialNo = d.MaterialNo AND r.IsValid = 1), 0) * 1000 WeighingValue,
           ISNULL((SELECT SUM(s.SignedQty) FROM [dbo].[t_BAS_BucketStock] s
                   JOIN [dbo].[t_BAS_Buckets] b ON b.BucketNo = s.BucketNo
                   WHERE s.MaterialNo = d.MaterialNo AND s.Validflag = 1 AND ISNULL(b.BucketGroup,'') <> 'MT'
                     AND CAST(RIGHT(b.BucketNo,2) AS INT) <= @MachineNum), 0) * 1000 StockQty
    FROM [dbo].[t_MFG_WorkOrder] w
    JOIN [dbo].[t_MFG_FormulaDetail] d ON d.FormulaGUID = w.FormulaGUID
    LEFT JOIN [dbo].[t_BAS_Parts] p ON p.PartNo = d.MaterialNo
    WHERE w.WorkOrderNo = @WorkOrderNo
    ORDER BY d.ChannelNo
GO
