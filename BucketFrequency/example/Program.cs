/*
 * Reads the connection settings and, when given four integer arguments, validates them, saves the
 * bucket frequency row for that tank and records an operation log entry. It always finishes by
 * printing every row. A validation message stops the run with exit code 1 before anything is
 * saved.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BucketFrequency.BLL;
using BucketFrequency.Common;
using BucketFrequency.Model;
using FrmTemp;

namespace BucketFrequency.Example
{
    /// <summary>
    /// 示例：设置取自 config.xml（Config.dll，同主程序）；
    /// 参数 料桶号 最低频率 最高频率 间隔：校验并算出段数，保存（同料桶号则修改），写操作记录，列出全部
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            Dictionary<string, string> config = new Config.ConfigSetting().GetAppSettings();
            Mtd.ConnString = config["connstring"];
            Mtd.DBIP = config["DBIP"];
            Mtd.UserName = Environment.UserName;
            B_BucketFrequency bll = new B_BucketFrequency();

            // Any other argument count skips saving and only lists the table.
            if (args.Length == 4)
            {
                BucketFrequencyModel model = new BucketFrequencyModel()
                {
                    TankNo = int.Parse(args[0]),
                    LowFrequency = int.Parse(args[1]),
                    HighFrequency = int.Parse(args[2]),
                    Interval = int.Parse(args[3]),
                };
                // A non-empty return is treated as a rejection. int.Parse above has already thrown
                // on any non-numeric argument.
                string msg = bll.pdFrequencyInterval(model);
                if (msg != string.Empty)
                {
                    Console.WriteLine(msg);
                    return 1;
                }
                // Copies the id of the row already holding this TankNo onto the model. With no
                // match, id stays unset; with several matches, the last one wins.
                foreach (DataRow row in bll.GetBucketFrequency().Rows)
                {
                    if (Convert.ToInt32(row["TankNo"]) == model.TankNo)
                    {
                        model.id = row["id"].ToString();
                    }
                }
                bll.SaveBucketFrequency(model);
                // The log entry stores the model's Length as the new value and the tank number as
                // the operated object.
                new B_OperationLog().AddOperationLog(new OperationLogModel()
                {
                    Operator = Mtd.UserName,
                    OperatingForm = "BucketFrequency",
                    OperatingType = "Save",
                    OperatingObject = model.TankNo.ToString(),
                    Field = "Length",
                    NewValue = model.Length.ToString(),
                    OperatingTime = DateTime.Now,
                });
            }

            Console.WriteLine("id\tTankNo\tLow\tHigh\tInterval\tLength");
            foreach (DataRow row in bll.GetBucketFrequency().Rows)
            {
                Console.WriteLine(string.Join("\t", row.ItemArray));
            }
            return 0;
        }
    }
}
