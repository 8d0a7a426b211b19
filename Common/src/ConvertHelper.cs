/*
 * Builds one new T per DataTable row by reflection. Properties that are read-only, have no
 * matching column, or meet DBNull keep their default value, and an empty table gives an empty
 * list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace Common
{
    /// <summary>
    /// DataTable 转实体集合：列名与属性名相同（不区分大小写）的列赋给属性
    /// </summary>
    public class ConvertHelper<T> where T : new()
    {
        public List<T> ConvertToList(DataTable dt)
        {
            List<T> list = new List<T>();
            PropertyInfo[] properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (DataRow row in dt.Rows)
            {
                T model = new T();
                foreach (PropertyInfo pi in properties)
                {
                    if (!pi.CanWrite || !dt.Columns.Contains(pi.Name)) continue;
                    object value = row[pi.Name];
                    if (value == DBNull.Value) continue;
                    // 列类型与属性类型不同（如 bigint 对 int）时按属性类型转换
                    Type type = Nullable.GetUnderlyingType(pi.PropertyType) ?? pi.PropertyType;
                    // For example, a long 7 for an int property becomes int 7. A value ChangeType
                    // cannot convert throws and stops the whole conversion.
                    pi.SetValue(model, type.IsInstanceOfType(value) ? value : System.Convert.ChangeType(value, type), null);
                }
                list.Add(model);
            }
            return list;
        }
    }
}
