/*
 * Runs raw SQL against a named connection set and maps the rows onto objects by column name.
 * GetDataTableBySql opens its own DbAccess on each call and turns any error into a trace message
 * and null. GetDataBySql builds one instance per row and assigns each column through SetMember,
 * which DataEntityBase.FillData also uses.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;

using Obvotra.DataAccess;

namespace Obvotra.Services.DataServices
{
    /// <summary>
    /// 按查询语句生成对象或数据表
    /// </summary>
    public class ClassDataFiller
    {
        private static ClassDataFiller instance = new ClassDataFiller();

        public static ClassDataFiller GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// 查询结果的每一行生成一个指定类型的对象，列值赋给同名的字段或属性；无数据或出错时返回null
        /// </summary>
        public object[] GetDataBySql(string setName, Type type, string sql)
        {
            DataTable dt = GetDataTableBySql(setName, sql);
            if (dt == null || dt.Rows.Count == 0)
                return null;
            object[] result = new object[dt.Rows.Count];
            for (int i = 0; i < result.Length; i++)
            {
                // The type needs a public parameterless constructor. Conversion errors raised by
                // SetMember here are not caught and reach the caller.
                result[i] = Activator.CreateInstance(type);
                foreach (DataColumn column in dt.Columns)
                    SetMember(result[i], column.ColumnName, dt.Rows[i][column]);
            }
            dt.Dispose();
            return result;
        }

        /// <summary>
        /// 查询数据表：无数据时为空表，出错时返回null
        /// </summary>
        public DataTable GetDataTableBySql(string setName, string sql)
        {
            DataTable dt = new DataTable();
            try
            {
                using (DbAccess dbAccess = new DbAccess(setName))
                    dbAccess.ExecQuery(sql, dt);
                // No rows gives an empty table here, unlike GetDataBySql, which turns that case
                // into null.
                return dt;
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.ToString());
                dt.Dispose();
                return null;
            }
        }

        /// <summary>
        /// 将值转换为同名(不区分大小写)字段或属性的类型后赋值；DBNull 不赋值
        /// </summary>
        internal static void SetMember(object target, string name, object value)
        {
            // Skipping DBNull leaves the member at its default, which is null for string fields.
            if (value == null || value is DBNull)
                return;
            BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;
            FieldInfo field = target.GetType().GetField(name, flags);
            if (field != null)
            {
                // A field wins over a property with the same name. The column value is converted
                // to the field type, so decimal 12.50 lands in a string field as "12.50", while
                // text such as abc converted to a decimal field throws.
                field.SetValue(target, Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture));
                return;
            }
            PropertyInfo property = target.GetType().GetProperty(name, flags);
            if (property != null && property.CanWrite)
                property.SetValue(target, Convert.ChangeType(value, property.PropertyType, CultureInfo.InvariantCulture), null);
        }
    }
}
