/*
 * Allocates runs of sequential numbers from a counter table and turns query results into grids of
 * strings. GetMaxNumber keeps one T_SysMaxNo row per connection set, table and field in the system
 * connection set, and bumps it inside a transaction. GetNeedData reads through ClassDataFiller and
 * converts every cell using the invariant culture.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Globalization;

using Obvotra.DataAccess;
using Obvotra.Services.DataServices;

namespace Obvotra.Service.CommonService
{
    /// <summary>
    /// 公共服务：编号分配和通用查询
    /// </summary>
    public class CommonManage
    {
        /// <summary>
        /// 分配iNum个新的连续编号；计数器按连接集合、表和字段保存在系统参数连接集合的 T_SysMaxNo 中
        /// </summary>
        /// <param name="len">编号字段长度</param>
        public static int[] GetMaxNumber(string tableName, string fieldName, int len,
            string setName, string sysSetName, int iNum)
        {
            string where = " where SetName = @p0 and TableName = @p1 and FieldName = @p2";
            DataTable dt = new DataTable();
            try
            {
                using (DbAccess dbAccess = new DbAccess(sysSetName))
                {
                    dbAccess.BeginTransaction();
                    // The counter is incremented first. Zero affected rows means no counter exists
                    // yet, so one is inserted already holding iNum.
                    if (dbAccess.ExecNonQuery("update T_SysMaxNo set MaxNo = MaxNo + @p3" + where,
                        setName, tableName, fieldName, iNum) == 0)
                        dbAccess.ExecNonQuery("insert into T_SysMaxNo (SetName,TableName,FieldName,MaxNo) " +
                            "values (@p0,@p1,@p2,@p3)", setName, tableName, fieldName, iNum);
                    // The value is read back inside the same transaction so it is the one just
                    // written. An exception before Commit lets Dispose roll both steps back.
                    dbAccess.ExecQuery("select MaxNo from T_SysMaxNo" + where, dt, setName, tableName, fieldName);
                    dbAccess.Commit();
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.ToString());
                return null;
            }
            // The run ends at the stored value. From 10 with iNum 3 the counter becomes 13 and the
            // result is {11, 12, 13}; a first call yields {1, 2, 3}.
            int maxNo = Convert.ToInt32(dt.Rows[0][0]);
            int[] result = new int[iNum];
            for (int i = 0; i < iNum; i++)
                result[i] = maxNo - iNum + 1 + i;
            return result;
        }

        /// <summary>
        /// 查询结果的各行各列转为字符串(NULL 为 null)；无数据或出错时返回null
        /// </summary>
        public static string[][] GetNeedData(string sql, string setName)
        {
            DataTable dt = ClassDataFiller.GetInstance().GetDataTableBySql(setName, sql);
            if (dt == null || dt.Rows.Count == 0)
                return null;
            string[][] result = new string[dt.Rows.Count][];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = new string[dt.Columns.Count];
                for (int j = 0; j < dt.Columns.Count; j++)
                    if (!(dt.Rows[i][j] is DBNull))
                        result[i][j] = Convert.ToString(dt.Rows[i][j], CultureInfo.InvariantCulture);
            }
            dt.Dispose();
            return result;
        }
    }
}
