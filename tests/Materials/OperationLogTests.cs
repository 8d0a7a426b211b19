using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FrmTemp;
using Materials.DAL;
using Xunit;

namespace Tests.Materials
{
    /// <summary>
    /// Materials.DAL.D_OperationLog：参数化写操作日志
    /// </summary>
    [Collection("ProcessSettings")]
    public class OperationLogTests
    {
        [Fact]
        public void LogRowsKeepHeaderItemsAndUnicode()
        {
            MaterialsDb.UseSettings();
            MaterialsDb.Reset();
            OperationLogModel header = new OperationLogModel
            {
                Operator = "T6Op",
                OperatingForm = "W0091",
                OperatingType = "W0417",
                OperatingObject = "O'Brien",
                OperatingTime = new DateTime(2024, 3, 5, 14, 7, 9),
            };
            new D_OperationLog().AddOperationLogs(new List<OperationLogModel>
            {
                new OperationLogModel { Field = "W0424", OldValve = "旧料", NewValue = "新料" },
                new OperationLogModel { Field = "W0092" },
            }, header);
            new D_OperationLog().AddOperationLog(new OperationLogModel { Operator = "T6Op", OperatingForm = "W0091", Field = "W0013", NewValue = "T6NO.01", OperatingTime = header.OperatingTime });

            string[] rows = MaterialsDb.Table("select OperatingForm,OperatingType,OperatingObject,Field,OldValve,NewValue,OperatingTime from t_SYS_OperationLog where Operator='T6Op' order by id")
                .Rows.Cast<DataRow>().Select(r => string.Join("|", r["OperatingForm"], r["OperatingType"], r["OperatingObject"], r["Field"], r["OldValve"], r["NewValue"],
                    Convert.ToDateTime(r["OperatingTime"]).ToString("yyyy-MM-dd HH:mm:ss"))).ToArray();
            Assert.Equal(new[]
            {
                "W0091|W0417|O'Brien|W0424|旧料|新料|2024-03-05 14:07:09",
                "W0091|W0417|O'Brien|W0092|||2024-03-05 14:07:09",
                "W0091|||W0013||T6NO.01|2024-03-05 14:07:09",
            }, rows);
        }
    }
}
