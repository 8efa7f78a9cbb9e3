/*
 * Sums, per bill item, the change-list quantities of a section's changes that have reached the
 * finished audit status and the finished change status, then writes each sum as text into the
 * AltQuantity of the matching part-bill entity. GetInstance hands out one shared object, and each
 * call opens and disposes its own DbAccess for the given connection set.
 */
using System;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.Globalization;

using Obvotra.DataAccess;
using Obvotra.RoadPay.AlterationDefine;
using Obvotra.RoadPay.Entitys.AttributeEntitys;

namespace Obvotra.RoadPay.PayCommonServices
{
    /// <summary>
    /// 变更工程量
    /// </summary>
    public class AltQuantityManage
    {
        private static AltQuantityManage instance = new AltQuantityManage();

        public static AltQuantityManage GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// 将标段已完成变更的数量按清单汇总，写入分部清单的 AltQuantity
        /// </summary>
        /// <param name="altType">变更类型，null 为全部类型</param>
        /// <param name="billList">AttrPartBillEntity 列表</param>
        public void SetPartBillAltQuantity(string setName, string sectNo, string altType, object[] billList)
        {
            string sql = "select l.BillItemNo,sum(l.Quantity) as AltQuantity from T_Alt a " +
                "inner join T_AltList l on l.AltMainNo = a.AltMainNo " +
                "where a.SectNo = @p0 and a.AuditStatus = @p1 and a.AltStatus = @p2";
            object[] values = new object[] { sectNo, AltConst.csFinishedStatus, AltConst.csAltFinishedStatus };
            // With altType null the type filter is left off and every type counts. The values
            // array is rebuilt so that @p3 exists only when the query uses it.
            if (altType != null)
            {
                sql += " and a.AltType = @p3";
                values = new object[] { sectNo, AltConst.csFinishedStatus, AltConst.csAltFinishedStatus, altType };
            }
            sql += " group by l.BillItemNo";
            DataTable dt = new DataTable();
            try
            {
                using (DbAccess dbAccess = new DbAccess(setName))
                    dbAccess.ExecQuery(sql, dt, values);
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.ToString());
                return;
            }
            Hashtable quantities = new Hashtable();
            // Keyed by bill item number. Sums are written in invariant culture, so the decimal
            // separator is always a point. A sum that is null in the database, because all its
            // quantities are null, becomes an empty string.
            foreach (DataRow row in dt.Rows)
                quantities[row[0].ToString()] = Convert.ToString(row[1], CultureInfo.InvariantCulture);
            // Bills without a finished change keep their value and are not set to zero. Each
            // element must be an AttrPartBillEntity or the loop's cast throws.
            foreach (AttrPartBillEntity bill in billList)
                if (bill.BillItemNo != null && quantities.Contains(bill.BillItemNo))
                    bill.AltQuantity = (string)quantities[bill.BillItemNo];
            dt.Dispose();
        }
    }
}
