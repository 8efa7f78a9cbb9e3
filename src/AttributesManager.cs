/*
 * Serves the RoadPay ledger data for bid sections: quantity lists, parts and part bills, unit
 * prices, progress, quantity clearance, alterations, task counts and bulk reinitialisation. Each
 * read builds SQL text, runs it through GetDbAccess/ReturnDbAccess, ClassDataFiller or
 * CommonManage, and returns entity arrays or DataZipper byte buffers, with null meaning nothing
 * was found or the query failed. Each save collects delete or update statements as strings and
 * passes them, together with the changed entities, to one DataEntityManageMain.Update call. New
 * keys come from the GetMax…No helpers, and ComboCode joins them to a section number. Values
 * spliced into SQL pass through QuoteSafe or QuoteLiteral, while status constants from AltConst
 * and CompConstants are inserted exactly as they are defined.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Collections;
using System.Text;
using System.IO;


using Obvotra.AlgorithmCommon;
using Obvotra.Share;
using Obvotra.ServiceShare;
using Obvotra.Invocation;
using Obvotra.DataAccess;


namespace Obvotra.RoadPay.Service.AttributesService
{
    using Obvotra.Services.DataServices;
    using Obvotra.Service.CommonService;
    using Obvotra.RoadPay.Entitys.AttributeEntitys;
    using Obvotra.RoadPay.PayCommonServices;
    using Obvotra.RoadPay.AlterationDefine;
    using Obvotra.RoadPay.CompDefine;
    /// <summary>
    /// 属性服务基础功能
    /// </summary>
    /// <remarks>
    /// <para>1．标段管理</para>
    /// <para>2．台帐管理</para>
    /// <para>3．单价管理</para>
    /// <para>4．工程进度管理</para>
    /// <para>5．工程量清单初始化</para>
    /// <para>6．获取其它业务所需的业务实体</para>
    /// </remarks>
    public class AttributesManager:ServiceObjectBase
    {

        /// <summary>
        /// Function identifiers that GetWaitProcessTask passes to UserHasPermissions. The
        /// ledger-approval ID is paired with a display name, so the permission check can still find
        /// the function by name when the ID lookup does not match.
        /// </summary>
        public const string csAccountApproved = "050709";
        public const string csAccountApprovedName = "工程台帐核定";

        /// <summary>
        /// The declare and audit function IDs for the CompBill workflow. GetWaitProcessTask passes
        /// them with a null name, so only the FuncID lookup in UserHasPermissions applies.
        /// </summary>
        public const string csCompBillDeclare = "05080101";
        public const string csCompBillAudit = "05080201";

        /// <summary>
        /// The declare and audit function IDs for alterations. Like the CompBill pair, they are
        /// checked by ID only.
        /// </summary>
        public const string csAltDeclare = "051101";
        public const string csAltAudit = "051102";

        /// <summary>
        /// The separator that ComboCode places between a section number and a generated key. For
        /// example, section "B2" and number 1005 give "B2-1005".
        /// </summary>
        private string codeSeparator = "-";
        /// <summary>
        /// Sub-folders under CADVer that DownloadCADWrapFile chooses from: wrapVer 0 uses the first
        /// and any other value uses the second. Both carry leading and trailing backslashes, so
        /// they can be concatenated directly between the CADVer folder and wrapFile.
        /// </summary>
        private string wrapVer0Path = "\\04-06\\";
        private string wrapVer1Path = "\\07-09\\";
        private string wrapFile = "Interop.AutoCAD.dll";

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string QuoteSafe(string value)
        {
            // Doubles every single quote so that the value can sit between quotes in a SQL
            // literal, turning a'b into a''b. A null value stays null, and StringBuilder.Append
            // adds nothing for it, so the callers' literals become ''.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 将值转换为带单引号的SQL字符串常量
        /// </summary>
        private static string QuoteLiteral(object value)
        {
            // Converts the value with Convert.ToString and wraps it in quotes. A null object
            // therefore becomes '' (an empty string literal), never SQL NULL. For example, 42
            // becomes '42' and x'y becomes 'x''y'.
            return "'" + QuoteSafe(Convert.ToString(value)) + "'";
        }

        #region 管理编码定义
        /// <summary>
        /// 获取工程量清单唯一号
        /// </summary>
        /// <param name="setName">连接集合名称</param>
        /// <param name="sysSetName">系统参数连接集合名称</param>
        /// <param name="iNum">返回数量</param>
        public int[] GetMaxPrjBillNo(string setName, string sysSetName,int iNum)
        {
            // Every GetMax…No method below forwards to CommonManage.GetMaxNumber with a fixed
            // table and key column, and passes setName, sysSetName and iNum through unchanged.
            // Callers such as CopyPart2Sect and ApprovedAccountBill read entries 0 to iNum-1 of
            // the returned array as fresh keys.
            return CommonManage.GetMaxNumber("T_SysPrjList","ListNo",12,setName,sysSetName,iNum);
        }

        /// <summary>
        /// 获取单位工程号
        /// </summary>
        /// <param name="setName">连接集合名称</param>
        /// <param name="sysSetName">系统参数连接集合名称</param>
        /// <param name="iNum">返回数量</param>
        public int[] GetMaxPrjDivNo(string setName, string sysSetName,int iNum)
        {
            return CommonManage.GetMaxNumber("T_AttrPrjDiv","PrjDivNo",12,setName,sysSetName,iNum);
        }

        /// <summary>
        /// 或许单位工程清单唯一号
        /// </summary>
        /// <param name="setName">连接集合名称</param>
        /// <param name="sysSetName">系统参数连接集合名称</param>
        /// <param name="iNum">返回数量</param>
        public int[] GetMaxPrjDivBillNo(string setName, string sysSetName,int iNum)
        {
            return CommonManage.GetMaxNumber("T_AttrPrjDivBill","CodeNo",12,setName,sysSetName,iNum);
        }

        /// <summary>
        /// 获取工程量唯一号
        /// </summary>
        /// <param name="setName">连接集合名称</param>
        /// <param name="sysSetName">系统参数连接集合名称</param>
        /// <param name="iNum">返回数量</param>
        public int[] GetMaxBillItemNo(string setName, string sysSetName,int iNum)
        {
            return CommonManage.GetMaxNumber("T_AttrBillItem","CodeNo",12,setName,sysSetName,iNum);
        }

        /// <summary>
        /// 获取清单唯一号
        /// </summary>
        /// <param name="setName">连接集合名称</param>
        /// <param name="sysSetName">系统参数连接集合名称</param>
        /// <param name="iNum">返回数量</param>
        public int[] GetMaxBillNo(string setName, string sysSetName,int iNum)
        {
            // CopyPart2Sect uses these numbers, joined to the target section by ComboCode, as the
            // new BillItemNo of each copied T_AttrBill row.
            return CommonManage.GetMaxNumber("T_AttrBill","BillItemNo",12,setName,sysSetName,iNum);
        }

        /// <summary>
        /// 获取机械、材料唯一号
        /// </summary>
        /// <param name="setName">连接集合名称</param>
        /// <param name="sysSetName">系统参数连接集合名称</param>
        /// <param name="iNum">返回数量</param>
        public int[] GetMaxStuffNo(string setName, string sysSetName,int iNum)
        {
            return CommonManage.GetMaxNumber("T_AttrPrjStuff","StuffNo",12,setName,sysSetName,iNum);
        }

        /// <summary>
        /// 获取分部编号
        /// </summary>
        /// <param name="setName">连接集合名称</param>
        /// <param name="sysSetName">系统参数连接集合名称</param>
        /// <param name="iNum">返回数量</param>
        public int[] GetMaxPartNo(string setName, string sysSetName,int iNum)
        {
            // CopyPart2Sect uses these numbers as the new PartNo of copied parts, in the form
            // section-separator-number.
            return CommonManage.GetMaxNumber("T_AttrPart","PartNo",12,setName,sysSetName,iNum);
        }

        /// <summary>
        /// 获取分部清单编号
        /// </summary>
        /// <param name="setName">连接集合名称</param>
        /// <param name="sysSetName">系统参数连接集合名称</param>
        /// <param name="iNum">返回数量</param>
        public int[] GetMaxPartBillNo(string setName, string sysSetName,int iNum)
        {
            return CommonManage.GetMaxNumber("T_AttrPartBill","PartBillNo",12,setName,sysSetName,iNum);
        }

        /// <summary>
        /// 获取清单单价唯一号
        /// </summary>
        /// <param name="setName">连接集合名称</param>
        /// <param name="sysSetName">系统参数连接集合名称</param>
        /// <param name="iNum">返回数量</param>
        public int[] GetMaxPriceCodeNo(string setName, string sysSetName,int iNum)
        {
            return CommonManage.GetMaxNumber("T_AttrBillPrice","CodeNo",12,setName,sysSetName,iNum);
        }

        /// <summary>
        /// 报表标志唯一码
        /// </summary>
        public int[] GetMaxReportSignCodeNo(string setName, string sysSetName, int iNum)
        {
            return CommonManage.GetMaxNumber("T_ReportSign", "CodeNo", 12, setName, sysSetName, iNum);
        }

        /// <summary>
        /// 其它费用唯一码
        /// </summary>
        public int[] GetMaxOtherCostNo(string setName, string sysSetName, int iNum)
        {
            return CommonManage.GetMaxNumber("T_SysOtherCost", "OtherCostNo", 12, setName, sysSetName, iNum);
        }

        /// <summary>
        /// 工程进度编码
        /// </summary>
        public int[] GetMaxProgressNo(string setName, string sysSetName, int iNum)
        {
            return CommonManage.GetMaxNumber("T_AttrProgress", "CodeNo", 12, setName, sysSetName, iNum);
        }

        /// <summary>
        /// 工程量清理主表主键
        /// </summary>
        public int[] GetMaxClearMainNo(string setName, string sysSetName, int iNum)
        {
            return CommonManage.GetMaxNumber("T_QuantityClearMain", "ClearID", 12, setName, sysSetName, iNum);
        }

        /// <summary>
        /// 工程量清理子表主键
        /// </summary>
        public int[] GetMaxClearNo(string setName, string sysSetName, int iNum)
        {
            return CommonManage.GetMaxNumber("T_QuantityClear", "QCID", 12, setName, sysSetName, iNum);
        }

        /// <summary>
        /// 变更修改中间表编号
        /// </summary>
        public int[] GetMaxEditBillNo(string setName,string sysSetName,int iNum)
        {
            // ApprovedAccountBill asks for one EditID per snapshot it writes to T_EditBillInfo.
            return CommonManage.GetMaxNumber("T_EditBillInfo","EditID",12,setName,sysSetName,iNum);
        }
        #endregion

        #region 标段管理

        /// <summary>
        /// 获取标段定额物资信息
        /// </summary>
        /// <param name="setName">连接集合名称</param>
        /// <param name="BidSectNo">标段编号</param>
        public  T_AttrPrjStuffEntity[] GetStuffList(string setName, string BidSectNo)
        {
            // A single equality condition, SectNo = BidSectNo, is handed to GetWhere. A null
            // result means no rows, and each element is then cast with as, so any element of
            // another type becomes a null slot.
            string[] conNames = new string[]{"SectNo"};
            object[] conValues = new object[]{BidSectNo};
            DataEntityBase[] o = DataEntityManageMain.GetInstance().GetWhere(
                typeof(T_AttrPrjStuffEntity), conNames, conValues,setName);
            if(o == null)
                return null;
            int iNum = o.Length;
            T_AttrPrjStuffEntity[] ret = new T_AttrPrjStuffEntity[iNum];
            for(int i = 0;i< iNum; i++)
                ret[i] = o[i] as T_AttrPrjStuffEntity;
            return ret;
        }
        #endregion

        #region 台帐管理
        /// <summary>
        /// 查找Bill－选择工程量清单时使用
        /// </summary>
        /// <param name="setName">连接集合名称</param>
        /// <param name="SectNO">标段编号</param>
        /// <param name="BillList">汇总节点clString[iBillNum]</param>
        /// <param name="BillTypeID">清单类型0:单位  1:分项</param>
        public  T_AttrBillEntity[] SelectBillList(string setName,
           string SectNO, string[] BillList, int BillTypeID)
        {
            // Builds, for example, select * from T_AttrBill where SectNo='S1' and StdItemCode in
            // ('a','b'). Each code is quoted separately, and the comma after the last one is
            // trimmed at the Remove below.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select * from T_AttrBill where SectNo='");
            strSql.Append(QuoteSafe(SectNO));
            strSql.Append("' and StdItemCode in ");
            StringBuilder strTmp = new StringBuilder();
            strTmp.Append(" (");
            int iCount = BillList.Length;
            for (int i = 0; i < iCount; i++)
            {
                strTmp.Append("'");
                strTmp.Append(QuoteSafe(BillList[i]));
                strTmp.Append("',");
            }
            strTmp.Remove(strTmp.Length - 1, 1);
            strTmp.Append(")");
            DbAccess dbAccess = null;
            DataTable dt = new DataTable();
            try
            {
                dbAccess = GetDbAccess(setName);
                // ExecQuery fills dt and returns the row count, which is reused as iCount to size
                // the result array. A count of zero or less gives null.
                iCount = dbAccess.ExecQuery(strSql.ToString()+strTmp.ToString(), dt);
                if (iCount <= 0)
                {
                    dt.Dispose();
                    return null;
                }
            }
            catch (Exception ex)
            {
                // The exception is passed to HandleException with false, the table is disposed,
                // and null is returned. Callers cannot tell a failure apart from an empty result.
                HandleException(ex, false);
                if (dt != null)
                    dt.Dispose();
                return null;
            }
            finally
            {
                // Runs on every exit path, including the early returns. The connection for setName
                // is given back only when GetDbAccess actually produced one.
                if (dbAccess != null)
                    ReturnDbAccess(setName);    
            }
            
            // 将查询结构转换为台帐清单实体 
            T_AttrBillEntity[] bill = new T_AttrBillEntity[iCount] ;
            // Creates one entity per returned row, in the row order of the query. FillData copies
            // the row's columns into the entity.
            for(int i = 0;i< iCount; i++ )
            {
                bill[i] = new T_AttrBillEntity() ;
                bill[i].FillData( dt.Rows[i]) ;
            }
            dt.Dispose();
            // 返回对应的台帐清单实体入口地址 
            return bill ;
        }

        /// <summary>
        /// 保存工程项目台帐(项目设计清单)
        /// </summary>
        /// <param name="setName">连接集合名称</param>
        /// <param name="entitys">台帐清单实体集合</param>
        public bool SaveDatas(string setName, DataEntityBase[] entitys)
        {
            // A null array counts as success and writes nothing.
            if (entitys == null)
                return true;
            string[] clearSql = null;
            ArrayList deleteSql = new ArrayList();
            string sql;
            T_SysPrjListEntity  tmp;
            int iCount = entitys.Length;
            for (int i = 0; i < iCount; i++)
            {
                // For each T_SysPrjListEntity marked Deleted, queues a delete of the T_AttrBill
                // rows whose ParentID equals that ListNo. These statements travel to Update in the
                // same call as the entities.
                if ((entitys[i] is T_SysPrjListEntity) &&
                    entitys[i].EditMode == EditMode.Deleted)
                {
                    tmp = (T_SysPrjListEntity)entitys[i];
                    sql = "Delete From T_AttrBill Where ParentID= " + QuoteLiteral(tmp.ListNo);
                    deleteSql.Add(sql);
                }
            }
            iCount = deleteSql.Count;
            // clearSql stays null when nothing was deleted, so Update receives no extra
            // statements.
            if (iCount > 0)
            {
                clearSql = new string[iCount];
                deleteSql.CopyTo(clearSql);
            }
            return DataEntityManageMain.GetInstance().Update(entitys,clearSql,null,setName);
        }

        /// <summary>
        /// 获取项目台帐信息
        /// </summary>
        /// <param name="setName">连接集合名称</param>
        /// <param name="sSectNo">作业标段编号</param>
        public  AttrBillEntity[] GetBill(string setName, string sSectNo)
        {
            // Same pattern as GetStuffList: a SectNo filter through GetWhere, with null meaning
            // none found.
            string[] conNames = new string[]{"SectNo"};
            object[] conValues = new object[]{sSectNo};
            DataEntityBase[] o = DataEntityManageMain.GetInstance().GetWhere(
                typeof(AttrBillEntity), conNames, conValues,setName);
            if (o == null)
                return null;
            int iNum = o.Length;
            AttrBillEntity[] ret = new AttrBillEntity[iNum];
            for (int i = 0; i < iNum; i++)
                ret[i] = o[i] as AttrBillEntity;
            return ret;
        }
        /// <summary>
        /// 根据清单序列号获取清单
        /// </summary>
        /// <param name="setName">连接集合名称</param>
        ///  <param name="sBillItemNos">清单序列号数组</param>
        ///  <returns>清单里列表</returns>
        public AttrBillItemEntity[] GetBillItemDetail(string setName, string[] sBillItemNos)
        {
            // A null or empty list returns null before any SQL is built, which avoids an empty IN
            // list.
            if (sBillItemNos == null || sBillItemNos.Length == 0)
                return null;
            StringBuilder strSql = new StringBuilder();
            // Only these four columns are selected, so FillData sees no other fields of
            // AttrBillItemEntity.
            strSql.Append("Select CodeNo,BillItemNo,Quantity,ItemType ");
            strSql.Append("From T_AttrBillItem Where BillItemNo in (");
            int iCount = sBillItemNos.Length;
            for (int i = 0; i < iCount; i++)
            {
                strSql.Append("'");
                strSql.Append(QuoteSafe(sBillItemNos[i]));
                strSql.Append("'");
                strSql.Append(",");
            }
            strSql.Remove(strSql.Length - 1, 1);
            strSql.Append(")");
            DbAccess dbAccess = null;
            DataTable dt = new DataTable();
            try
            {
                dbAccess = GetDbAccess(setName);
                iCount = dbAccess.ExecQuery(strSql.ToString(), dt);
                if (iCount <= 0)
                {
                    dt.Dispose();
                    return null;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
                if (dt != null)
                    dt.Dispose();
                return null;
            }
            finally
            {
                if (dbAccess != null)
                    ReturnDbAccess(setName);
            }

            // 将查询结构转换为清单清单实体 
            AttrBillItemEntity[] billItem = new AttrBillItemEntity[iCount];
            for (int i = 0; i < iCount; i++)
            {
                billItem[i] = new AttrBillItemEntity();
                billItem[i].FillData(dt.Rows[i]);
            }
            dt.Dispose();
            // 返回对应的清单清单实体入口地址 
            return billItem;
        }
        #endregion

        #region 单价维护管理
        /// <summary>
        /// 获取工程量清单信息
        /// </summary>
        /// <param name="setName">连接集合名称</param>
        public T_SysPrjListEntity[] GetPrjBill(string setName)
        {
            // Reads the project quantity list ordered by chapter and then list code. When the
            // table is empty, the else branch below seeds it from the standard bill.
            StringBuilder strSql = new StringBuilder();

            strSql.Append("Select ListNo,ParentNo,ChapterNo,ListCode,ListName,ItemUnit ");
            strSql.Append("From T_SysPrjList Order By ChapterNo, ListCode");
            DbAccess dbAccess = null;
            DataTable dt = new DataTable();
            int iCount = 0;

            try
            {

                dbAccess = GetDbAccess(setName);
                iCount = dbAccess.ExecQuery(strSql.ToString(), dt);
                // The table is disposed only in the empty case. That path never reads dt again,
                // because it takes the seeding branch.
                if (iCount == 0)
                    dt.Dispose();

            }
            catch (Exception ex)
            {
                HandleException(ex, false);
                return null;
            }
            finally
            {
                if (dbAccess != null)
                    ReturnDbAccess(setName);
            }
            T_SysPrjListEntity[] rets = null;
            if (iCount > 0)
            {
                rets = new T_SysPrjListEntity[iCount];
                for (int i = 0; i < iCount; i++)
                {
                    rets[i] = new T_SysPrjListEntity();
                    rets[i].FillData(dt.Rows[i]);
                }
            }
            else
            {
                // Seeding: every T_StandardBillEntity is copied field by field (ListNo, ParentNo,
                // ListCode, ListName, ItemUnit and ChapterNo) into a new list entity marked
                // Created.
                T_StandardBillEntity standBill = null;
                DataEntityBase[] entitys = DataEntityManageMain.GetInstance().GetAll(
                   typeof(T_StandardBillEntity), setName);
                if (entitys == null)
                    return null;
                iCount = entitys.Length;
                rets = new T_SysPrjListEntity[iCount];
                for (int i = 0; i < iCount; i++)
                {
                    standBill = (T_StandardBillEntity)entitys[i];

                    rets[i] = new T_SysPrjListEntity();
                    rets[i].ListNo = standBill.ListNo;
                    rets[i].ParentNo = standBill.ParentNo;
                    rets[i].ListCode = standBill.ListCode;
                    rets[i].ListName = standBill.ListName;
                    rets[i].ItemUnit = standBill.ItemUnit;
                    rets[i].ChapterNo = standBill.ChapterNo;
                    rets[i].EditMode = EditMode.Created;
                }

                // The seeded rows are saved immediately. If the save fails, the method returns
                // null rather than unsaved entities; if it succeeds, the next call reads them from
                // T_SysPrjList.
                if (!DataEntityManageMain.GetInstance().Update(rets, null, null, setName))
                    rets = null;
            }

            GC.Collect();
            return rets;
        }

        /// <summary>
        /// 获取工程标准清单信息
        /// </summary>
        /// <param name="setName">连接集合名称</param>
        public T_StandardBillEntity[] GetStandBill(string setName)
        {
            // Returns every standard bill row, cast element by element. Null means none were
            // returned.
            DataEntityBase[] entitys = DataEntityManageMain.GetInstance().GetAll(
                typeof(T_StandardBillEntity), setName);
            if (entitys == null)
                return null;
            int iNum = entitys.Length;
            T_StandardBillEntity[] ret = new T_StandardBillEntity[iNum];
            for (int i = 0; i < iNum; i++)
                ret[i] = entitys[i] as T_StandardBillEntity;
            return ret;
        }
        #endregion

        #region 成本分解业务使用的方法

        /// <summary>
        /// 获取项目成本分解的分部信息
        /// </summary>
        /// <param name="setName">连接集合名称</param>
        public byte[] GetPart(string setName,string sectNo)
        {
          
            // Starts from the select text that MakeSelectSql builds for T_AttrPartEntity, then
            // restricts it to one section. The ordering by ParentNo and then OrderNo keeps sibling
            // parts together in their set order.
            StringBuilder strSql = new StringBuilder();
             strSql.Append(MakeSelectSql(typeof(T_AttrPartEntity)));
             strSql.Append(" Where SectNo = ");
             strSql.Append(QuoteLiteral(sectNo));
             strSql.Append(" Order By ParentNo,OrderNo");
            DataTable dt = new DataTable();
            DbAccess dbAccess = null;
            int iNum = 0;
            try
            {
                dbAccess = GetDbAccess(setName);
                iNum = dbAccess.ExecQuery(strSql.ToString(), dt);
                if (iNum <= 0)
                {
                    dt.Dispose();
                    return null;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
                if (dt != null)
                    dt.Dispose();
                return null;
            }
            finally
            {
                if (dbAccess != null)
                    ReturnDbAccess(setName);
            }

            // 将查询结构转换为工程量清单实体 
            T_AttrPartEntity[] part = new T_AttrPartEntity[iNum];
            for (int i = 0; i < iNum; i++)
            {
                part[i] = new T_AttrPartEntity();
                part[i].FillData(dt.Rows[i]);
            }
            // The parts are packed with DataZipper.Convert2Byte, so the caller receives bytes
            // rather than entities.
            dt.Dispose();
            dt = null;
            GC.Collect();
            return DataZipper.GetInstance().Convert2Byte(part);
        }

        /// <summary>
        /// 获取项目成本分解的分部清单信息
        /// </summary>
        /// <param name="setName">连接集合名称</param>
        public byte[] GetPartBill(string setName,string sectNo)
        {
            // Only {0} appears in the template below, so only the quoted section number is placed
            // into the SQL.
            string[] reals = 
                new string[3]{QuoteLiteral(sectNo),AltConst.csFinishedStatus,AltConst.csAltFinishedStatus};

            StringBuilder strSql = new StringBuilder();
            strSql.Append("select b.SectNo,b.PartNo,b.BillItemNo,");
            strSql.Append("s.ListCode,s.ListName,");
            strSql.Append("s.QuantityPrecision,s.AmountPrecision,");
            // The effective price falls back to TempPrice when ItemPrice is null or zero. For
            // example, ItemPrice 0 and TempPrice 12.5 give 12.5, while ItemPrice 30 gives 30.
            strSql.Append("case ");
            strSql.Append("when p.ItemPrice is null then p.TempPrice ");
            strSql.Append("when p.ItemPrice = 0 then p.TempPrice ");
            strSql.Append("else p.ItemPrice end as ItemPrice,");
            strSql.Append("s.ItemUnit,b.MonitPicket,");
            strSql.Append("b.BargainQuantity,");
            strSql.Append("b.OrginQuantity,");
            strSql.Append("b.AdditionalQuantity,");
            strSql.Append("s.ChapterNo,b.ListNo,b.SysPartNo,b.PartName,b.Remarks,");
            strSql.Append("b.ReadStatus,b.DesignPicNo,");
            strSql.Append("b.StartPile,b.EndPile,b.StartSpecifiers,b.EndSpecifiers,");
            strSql.Append("b.PerfectDesignPicNo,b.PerfectDate,b.EngineeringNumber ");
            strSql.Append("from T_AttrBill b ");
            // Left joins keep part bills that have no list item or no price row; their list and
            // price columns come back null. The price join matches both ListNo and the bill's own
            // section.
            strSql.Append("left join T_SysPrjList s ");
            strSql.Append("on b.ListNo = s.ListNo ");
            strSql.Append("left join T_AttrBillPrice p ");
            strSql.Append("On s.ListNo = p.ListNo And p.SectNo = b.SectNo ");
            strSql.Append("Where b.SectNo= {0}");
            string sql = string.Format(strSql.ToString(), reals);
            strSql.Remove(0, strSql.Length);

            object[] billList =ClassDataFiller.GetInstance().GetDataBySql(
                 setName,
                typeof(AttrPartBillEntity), sql);
            if (billList == null)
                return null;

            // The filled AttrPartBillEntity objects are handed to AltQuantityManage together with
            // the section before packing. Whatever that call sets on them is included in the
            // returned bytes.
            AltQuantityManage.GetInstance().SetPartBillAltQuantity(setName, sectNo, null, billList);
            
            return DataZipper.GetInstance().ConvertObj2Byte(billList);
        }

        /// <summary>
        /// 保存成本分解明细分部和分部清单信息
        /// </summary>
        /// <param name="setName">连接集合名称</param>
        /// <param name="sectNo">标段编号</param>
        /// <param name="entitys">分部和分部清单实体集合</param>
        /// <param name="deleteParts">分部删除列表</param>
        /// <param name="deleteBills">分部清单删除列表</param>
        public bool SavePartDatas(string setName, string sectNo, 
            DataEntityBase[] entitys, string[] deleteParts, string[] deleteBills, string[] deleteClears)
        {
            // Statements are queued in this order: bill deletes, part deletes, clearance deletes,
            // then backup inserts. The DesignQuantity recompute is sent separately as the third
            // argument to Update.
            ArrayList sqlList = new ArrayList();
            StringBuilder tmpBuffer = new StringBuilder();
            int i = 0;
            if (deleteBills != null)
            {
                // For each deleted bill item, removes its T_AltList, T_AttrBill, T_QuantityClear,
                // T_OrginBillInfo and T_EditBillInfo rows, all keyed by BillItemNo.
                for (; i < deleteBills.Length; i++)
                {
                    tmpBuffer.Append("delete from T_AltList where BillItemNo = ");
                    tmpBuffer.Append("'");
                    tmpBuffer.Append(QuoteSafe(deleteBills[i]));
                    tmpBuffer.Append("'");
                    sqlList.Add(tmpBuffer.ToString());
                    tmpBuffer.Remove(0, tmpBuffer.Length);

                    tmpBuffer.Append("delete from T_AttrBill where BillItemNo = ");
                    tmpBuffer.Append("'");
                    tmpBuffer.Append(QuoteSafe(deleteBills[i]));
                    tmpBuffer.Append("'");
                    sqlList.Add(tmpBuffer.ToString());
                    tmpBuffer.Remove(0, tmpBuffer.Length);

                    tmpBuffer.Append("delete from T_QuantityClear where BillItemNo = ");
                    tmpBuffer.Append("'");
                    tmpBuffer.Append(QuoteSafe(deleteBills[i]));
                    tmpBuffer.Append("'");
                    sqlList.Add(tmpBuffer.ToString());
                    tmpBuffer.Remove(0, tmpBuffer.Length);

                    // 工程量变更：原始清单
                    tmpBuffer.Append("delete from T_OrginBillInfo where BillItemNo = ");
                    tmpBuffer.Append("'");
                    tmpBuffer.Append(QuoteSafe(deleteBills[i]));
                    tmpBuffer.Append("'");
                    sqlList.Add(tmpBuffer.ToString());
                    tmpBuffer.Remove(0, tmpBuffer.Length);

                    // 工程量变更：历次修改的清单
                    tmpBuffer.Append("delete from T_EditBillInfo where BillItemNo = ");
                    tmpBuffer.Append("'");
                    tmpBuffer.Append(QuoteSafe(deleteBills[i]));
                    tmpBuffer.Append("'");
                    sqlList.Add(tmpBuffer.ToString());
                    tmpBuffer.Remove(0, tmpBuffer.Length);
                }
            }
            if (deleteParts != null)
            {
                // For each deleted part, the T_AltList and T_QuantityClear deletes find their bill
                // items through T_AttrBill. They are queued before the T_AttrBill delete because
                // the subquery would find nothing once those rows are gone, and the ArrayList
                // keeps this order when copied to tSql.
                for (i = 0; i < deleteParts.Length; i++)
                {
                    tmpBuffer.Append("delete from T_AltList where BillItemNo in( ");
                    tmpBuffer.Append("select BillItemNo from T_AttrBill where PartNo = ");
                    tmpBuffer.Append("'");
                    tmpBuffer.Append(QuoteSafe(deleteParts[i]));
                    tmpBuffer.Append("')");
                    sqlList.Add(tmpBuffer.ToString());
                    tmpBuffer.Remove(0, tmpBuffer.Length);

                    tmpBuffer.Append("delete from T_QuantityClear where BillItemNo in( ");
                    tmpBuffer.Append("select BillItemNo from T_AttrBill where PartNo = ");
                    tmpBuffer.Append("'");
                    tmpBuffer.Append(QuoteSafe(deleteParts[i]));
                    tmpBuffer.Append("')");
                    sqlList.Add(tmpBuffer.ToString());
                    tmpBuffer.Remove(0, tmpBuffer.Length);

                    tmpBuffer.Append("delete from T_AttrBill where PartNo = ");
                    tmpBuffer.Append("'");
                    tmpBuffer.Append(QuoteSafe(deleteParts[i]));
                    tmpBuffer.Append("'");
                    sqlList.Add(tmpBuffer.ToString());
                    tmpBuffer.Remove(0, tmpBuffer.Length);

                    tmpBuffer.Append("delete from T_AttrPart where PartNo = ");
                    tmpBuffer.Append("'");
                    tmpBuffer.Append(QuoteSafe(deleteParts[i]));
                    tmpBuffer.Append("'");
                    sqlList.Add(tmpBuffer.ToString());
                    tmpBuffer.Remove(0, tmpBuffer.Length);
                }
            }

            if (deleteClears != null)
            {
                // Deletes single clearance rows by their QCID.
                for (i = 0; i < deleteClears.Length; i++)
                {
                    tmpBuffer.Append("delete from T_QuantityClear where QCID = ");
                    tmpBuffer.Append(QuoteLiteral(deleteClears[i]));
                    sqlList.Add(tmpBuffer.ToString());
                    tmpBuffer.Remove(0, tmpBuffer.Length);
                }
            }

            #region 工程量变更业务相关
            // 查找已经变更过的清单，如果没有变更过，并且是首次对该清单做工程数量
            // 修改，此时需要备份(写入T_OrginBillInfo)
            // 如果工程数量是在台帐录入界面由人工直接录入，此时需要判断是否是首次修改
            // 数量
            T_AttrBillEntity bill;
            Hashtable billList;
            IDictionaryEnumerator billListEnumerator;
            DataTable dt;
            string billItemNo;
            if (entitys != null)
            {
                billList = new Hashtable();
                // Collects updated T_AttrBillEntity rows whose ReadStatus is "9". Hashtable.Add
                // throws if two such entities share a BillItemNo.
                for (i = 0; i < entitys.Length; i++)
                {
                    if ((entitys[i] is T_AttrBillEntity) &&
                        entitys[i].EditMode == EditMode.Updated)
                    {
                        bill = entitys[i] as T_AttrBillEntity;
                        if (bill.ReadStatus == "9")
                            billList.Add(bill.BillItemNo, null);
                    }
                }
                if (billList.Count > 0)
                {
                    // 查找成本清理中已存在备份的清单
                    tmpBuffer.Append("select BillItemNo from T_OrginBillInfo where BillItemNo in(");
                    billListEnumerator = billList.GetEnumerator();
                    billListEnumerator.Reset();
                    while (billListEnumerator.MoveNext())
                    {
                        tmpBuffer.Append(QuoteLiteral(billListEnumerator.Key));
                        tmpBuffer.Append(",");
                    }
                    tmpBuffer.Remove(tmpBuffer.Length - 1, 1);
                    tmpBuffer.Append(")");
                    dt = ClassDataFiller.GetInstance().GetDataTableBySql(setName, tmpBuffer.ToString());
                    tmpBuffer.Remove(0, tmpBuffer.Length);
                    // A failed lookup aborts the whole save with false before anything is written.
                    if (dt == null)
                        return false;
                    // Items that already have a backup are removed from the set, so each bill item
                    // is backed up only once. The first change keeps the original values.
                    for (i = 0; i < dt.Rows.Count; i++)
                    {
                        billItemNo = dt.Rows[i]["BillItemNo"].ToString();
                        billList.Remove(billItemNo);
                    }
                    if (billList.Count > 0)
                    {
                        // 生成备份
                        billListEnumerator = billList.GetEnumerator();
                        billListEnumerator.Reset();
                        while (billListEnumerator.MoveNext())
                        {
                            // The insert has no column list, so the nine selected T_AttrBill
                            // columns must line up with T_OrginBillInfo's column order.
                            tmpBuffer.Append("insert into T_OrginBillInfo ");
                            tmpBuffer.Append("select BillItemNo,SectNo,ListNo,MonitPicket,");
                            tmpBuffer.Append("PartName,OrginQuantity,BargainQuantity, ");
                            tmpBuffer.Append("AdditionalQuantity,Remarks  ");
                            tmpBuffer.Append("from T_AttrBill where BillItemNo = ");
                            tmpBuffer.Append(QuoteLiteral(billListEnumerator.Key));
                            sqlList.Add(tmpBuffer.ToString());
                            tmpBuffer.Remove(0, tmpBuffer.Length);
                        }
                    }
                }
            }
            // 计算工程量和(设计工程量 + 数量变更的数量 + 清理(备查)的数量)
            tmpBuffer.Append("update T_AttrBill set ");
            tmpBuffer.Append("DesignQuantity = IsNull(OrginQuantity,0)");
            tmpBuffer.Append(" + ");
            tmpBuffer.Append("IsNull(AdditionalQuantity,0)");
            tmpBuffer.Append(" + ");
            tmpBuffer.Append(
                "IsNull((select sum(Quantity) from T_QuantityClear where BillItemNo = b.BillItemNo),0) ");
            tmpBuffer.Append("from T_AttrBill b where SectNo = ");
            tmpBuffer.Append(QuoteLiteral(sectNo));
            // The recompute is always sent, even when entitys is null, so the section's totals are
            // refreshed on every save.
            string[] finallySql = new string[1] { tmpBuffer.ToString() };
            tmpBuffer.Remove(0, tmpBuffer.Length);

            #endregion

            string[] tSql = null;
            if (sqlList.Count > 0)
            {
                tSql = new string[sqlList.Count];
                sqlList.CopyTo(tSql);
            }
            return DataEntityManageMain.GetInstance().Update(entitys, tSql,finallySql, setName);
        }

        /// <summary>
        /// 导入的成本分解明细分部和分部清单信息
        /// </summary>
        /// <param name="setName">连接集合名称</param>
        /// <param name="entitys">分部和分部清单实体集合</param>
        /// <param name="sectNo">标段编号</param>
        public bool SaveImportsPartDatas(string setName,  DataEntityBase[] entitys,string sectNo)
        {
            // Replaces the section's bills and parts: both delete statements and the imported
            // entities go to the same Update call.
            string[] clearSql = new string[2];
            clearSql[0] = "Delete From T_AttrBill Where SectNo = " + QuoteLiteral(sectNo);
            clearSql[1] = "Delete From T_AttrPart Where SectNo = " + QuoteLiteral(sectNo);
            return DataEntityManageMain.GetInstance().Update(entitys,clearSql, null, setName);
        }

        /// <summary>
        /// 获取所有的作业标段
        /// </summary>
        /// <param name="sysSetName">系统参数连接集合名称</param>
        /// <param name="sUserID">用户编号</param>
        public string[][] GetAllSect(string sysSetName,string sUserID)
        {
            // Lists the sections linked to the user through T_SysUserSect, queried on the system
            // connection. The rows come back as string arrays of SectID and SectName.
            string sql = "Select SectID,SectName From T_AttrBidSect Where SectID In" +
                "(Select SectNo From T_SysUserSect Where UserId='" + QuoteSafe(sUserID) + "')";
            return CommonManage.GetNeedData(sql, sysSetName);
        }

        /// <summary>
        /// 清单分解到新的标段
        /// </summary>
        /// <param name="setName">连接集合名称</param>
        /// <param name="sysSetName">系统参数连接集合名称</param>
        /// <param name="sSectNo">源标段编号</param>
        /// <param name="dSectNo">目标标段编号</param>
        /// <param name="iCopyType">拷贝方法0:清单结构 1:清单结构和设计数量(不保存清理表数据) 2:清单结构、设计数量和清理表数据</param>
        public bool CopyPart2Sect(string setName, string sysSetName,
            string sSectNo, string dSectNo, int iCopyType)
        {
            // The target section's parts and bills are queued for deletion, so the copy replaces
            // whatever was there before.
            string[] sql = new string[2];
            sql[0] = "Delete From T_AttrPart Where SectNo=" + QuoteLiteral(dSectNo);
            sql[1] = "Delete From T_AttrBill Where SectNo=" + QuoteLiteral(dSectNo);
            string[] conNames = new string[] { "SectNo" };
            object[] conValues = new object[] { sSectNo };
            DataEntityBase[] o = DataEntityManageMain.GetInstance().GetWhere(
                typeof(T_AttrPartEntity), conNames, conValues, setName);
            // If the source section has no parts, the method returns false and leaves the target
            // untouched.
            if (o == null)
                return false;
            Hashtable parts = new Hashtable();
            T_AttrPartEntity[] partEntitys = null;
            T_AttrBillEntity[] billEntitys = null;
            int iNum = o.Length;
            partEntitys = new T_AttrPartEntity[iNum];
            // Each copied part gets a fresh PartNo of the form dSectNo-number. The map records old
            // to new, for example "A1-17" becomes "B2-1005".
            int[] maxNo = GetMaxPartNo(setName, sysSetName, iNum);
            string pre;
            for (int i = 0; i < iNum; i++)
            {
                partEntitys[i] = o[i] as T_AttrPartEntity;
                partEntitys[i].EditMode = EditMode.Created;
                partEntitys[i].SectNo = dSectNo;
                pre = ComboCode(dSectNo, maxNo[i].ToString());
                parts.Add(partEntitys[i].PartNo, pre);
                partEntitys[i].PartNo = pre;
            }
            // A second pass is needed because a parent can appear after its children. Only once
            // every new number is known can ParentNo be rewritten; a parent that is not in the
            // copied set keeps its old value.
            for (int i = 0; i < iNum; i++)
            {
                if (parts.Contains(partEntitys[i].ParentNo))
                    partEntitys[i].ParentNo = parts[partEntitys[i].ParentNo].ToString();
            }
            // iCopyType 0 copies parts only. Values 1 and up also copy bills, and below 2 the
            // bills' DesignQuantity and BargainQuantity are cleared. Clearance rows are not copied
            // in any mode.
            if (iCopyType > 0)
            {
                o = DataEntityManageMain.GetInstance().GetWhere(
                typeof(T_AttrBillEntity), conNames, conValues, setName);
                if (o != null)
                {
                    iNum = o.Length;
                    billEntitys = new T_AttrBillEntity[iNum];
                    maxNo = GetMaxBillNo(setName, sysSetName, iNum);
                    for (int i = 0; i < iNum; i++)
                    {
                        billEntitys[i] = o[i] as T_AttrBillEntity;
                        if (iCopyType < 2)
                        {
                            billEntitys[i].DesignQuantity = null;
                            billEntitys[i].BargainQuantity = null;
                        }

                        billEntitys[i].EditMode = EditMode.Created;
                        pre = ComboCode(dSectNo, maxNo[i].ToString());
                        billEntitys[i].BillItemNo = pre;
                        billEntitys[i].SectNo = dSectNo;
                        // Bills are re-pointed to their part's new number. A bill whose part was
                        // not among the copied parts keeps its old PartNo.
                        if (parts.Contains(billEntitys[i].PartNo))
                            billEntitys[i].PartNo = parts[billEntitys[i].PartNo].ToString();
                    }
                }
            }
            // Parts and then bills are concatenated into one array. iNum is reset to the part
            // count so that the bills are copied in right after the parts.
            iNum = 0;
            if (partEntitys != null)
                iNum = partEntitys.Length;
            if (billEntitys != null)
                iNum += billEntitys.Length;
            o = null;
            if (iNum > 0)
            {
                o = new DataEntityBase[iNum];
                if (partEntitys != null)
                {
                    partEntitys.CopyTo(o, 0);
                    iNum = partEntitys.Length;
                }
                if (billEntitys != null)
                    billEntitys.CopyTo(o, iNum);
            }
            // The fetched entities, now marked Created with the new keys, are written together
            // with the two target deletes in one Update call.
            return DataEntityManageMain.GetInstance().Update(o, sql, null, setName);
        }

        /// <summary>
        /// 构造工程量和单位工程号
        /// </summary>
        /// <param name="sPre">工程号或单位工程号前导</param>
        /// <param name="sCode">工程量或单位工程号4位后码</param>
        /// <returns></returns>
        private string ComboCode(string sPre, string sCode)
        {
            // ComboCode joins the prefix and the code with codeSeparator. For example, "S3" and
            // "88" give "S3-88".
            return sPre + this.codeSeparator + sCode;
        }

        /// <summary>
        /// 获取合同单价信息
        /// </summary>
        /// <param name="setName">连接集合名称</param>
        /// <param name="sectNo">标段编号</param>
        /// <param name="chapterIDs">章ID数组</param>
        /// <returns>Byte[]</returns>
        public byte[] GetSysPrjListPrice(string setName,string sectNo,string[] chapterIDs)
        {
            // Lists the items of the templates marked IsUsed = 1 in the given chapters, ordered by
            // orderNo. The section filter sits in the join condition rather than the WHERE clause,
            // so items without a price in this section still appear, with null price columns.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select s.ListNo,s.ParentNo,s.ChapterNo,s.ListCode,");
            strSql.Append("s.QuantityPrecision,s.AmountPrecision,");
            strSql.Append("s.ListName,s.ItemUnit,p.CodeNo,p.ItemPrice,");
            strSql.Append("p.ContractQuantity,p.SectNo,");
            strSql.Append("p.IsInterim,p.IsNewPrice,p.NewPriceDate,");
            strSql.Append("p.IsTemp,p.TempPrice,p.OfficialSessionCode ");
            strSql.Append("from T_SysPrjList s ");
            strSql.Append("left join T_AttrBillPrice p ");
            strSql.Append("on p.ListNo = s.ListNo And p.SectNo = ");
            strSql.Append(QuoteLiteral(sectNo));
            strSql.Append(" Where s.TempID In (");
            strSql.Append("select TempID From T_SysBillTemp Where IsUsed = 1) ");
            strSql.Append(" and s.ChapterNo In(");
            for(int i = 0;i<chapterIDs.Length;i++)
            {
                strSql.Append(QuoteLiteral(chapterIDs[i]));
                strSql.Append(",");
            }
            strSql.Remove(strSql.Length - 1, 1);
            strSql.Append(") ");
            strSql.Append("Order By s.orderNo");
            // Each row is mapped to a SysPrjListPrice object and packed with ConvertObj2Byte.
            object[] infos =ClassDataFiller.GetInstance().GetDataBySql(
                 setName,
                typeof(SysPrjListPrice), strSql.ToString());
            return DataZipper.GetInstance().ConvertObj2Byte(infos);
        }

        /// <summary>
        /// 保存清单单价
        /// </summary>
        /// <param name="setName">连接集合名称</param>
        /// <param name="entitys">单价台帐实体集合</param>
        /// <param name="deleteDatas">单价唯一码列表</param>
        public bool SaveBillPrice(string setName, DataEntityBase[] entitys, string[] deleteDatas)
        {
            // Queues one delete per price CodeNo and then saves the changed price entities in the
            // same Update call.
            ArrayList sqlList = new ArrayList();
            StringBuilder tmpBuffer;
            int i;
            if (deleteDatas != null)
            {
                tmpBuffer = new StringBuilder();
                for (i = 0; i < deleteDatas.Length; i++)
                {
                    tmpBuffer.Append("delete from T_AttrBillPrice where CodeNo = ");
                    tmpBuffer.Append("'");
                    tmpBuffer.Append(QuoteSafe(deleteDatas[i]));
                    tmpBuffer.Append("'");
                    sqlList.Add(tmpBuffer.ToString());
                    tmpBuffer.Remove(0, tmpBuffer.Length);
                }
            }
            string[] tSql = null;
            if (sqlList.Count > 0)
            {
                tSql = new string[sqlList.Count];
                sqlList.CopyTo(tSql);
            }

            return DataEntityManageMain.GetInstance().Update(entitys, tSql, null, setName);

        }

        #endregion

        #region 工程进度管理

        /// <summary>
        /// 获取项目工程进度信息
        /// </summary>
        /// <param name="setName">连接集合名称</param>
        /// <param name="sectNo">作业标段编号</param>
        public T_AttrProgressEntity[] GetProgress(string setName, string sectNo)
        {
            // Returns the section's monthly progress rows, ordered by year and then month. Null
            // means none were found or the query failed.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("Select CodeNo,SectNo,CompYear,CompMonth,Progress ");
            strSql.Append("From T_AttrProgress ");
            strSql.Append("Where SectNo = ");
            strSql.Append(QuoteLiteral(sectNo));
            strSql.Append(" Order By CompYear,CompMonth ");
            DataTable dt = ClassDataFiller.GetInstance().GetDataTableBySql(setName, strSql.ToString());
            strSql.Remove(0, strSql.Length);
            if (dt == null || dt.Rows.Count == 0)
                return null;
            T_AttrProgressEntity[] result = new T_AttrProgressEntity[dt.Rows.Count];
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                result[i] = new T_AttrProgressEntity();
                result[i].FillData(dt.Rows[i]);
            }
            dt.Dispose();
            dt = null;
            return result;
        }

        /// <summary>
        /// 保存工程进度信息
        /// </summary>
        /// <param name="setName">连接集合名称</param>
        /// <param name="entitys">分分部工程台帐实体集合</param>
        /// <param name="deleteDatas">需要删除的进度唯一号列表</param>
        public bool SaveProgressDatas(string setName, DataEntityBase[] entitys, string[] deleteDatas)
        {
            // Same shape as SaveBillPrice: one delete per progress CodeNo, sent together with the
            // entities.
            ArrayList sqlList = new ArrayList();
            StringBuilder tmpBuffer ;
            int i;
            if (deleteDatas != null)
            {
                tmpBuffer = new StringBuilder();
                for (i = 0; i < deleteDatas.Length; i++)
                {
                    tmpBuffer.Append("delete from T_AttrProgress where CodeNo = ");
                    tmpBuffer.Append(QuoteLiteral(deleteDatas[i]));
                    sqlList.Add(tmpBuffer.ToString());
                    tmpBuffer.Remove(0, tmpBuffer.Length);
                }
            }
            string[] tSql = null;
            if (sqlList.Count > 0)
            {
                tSql = new string[sqlList.Count];
                sqlList.CopyTo(tSql);
            }

            return DataEntityManageMain.GetInstance().Update(
              entitys,tSql, null, setName);

        }
        #endregion

        #region "公共"方法
        /// <summary>
        /// 判断清单或分部能不能被删除
        /// </summary>
        /// <param name="setName">连接集合名称</param>
        /// <param name="partNos">分部编号列表</param>
        /// <param name="billItemNos">分部清单编号列表</param>
        /// <returns></returns>
        public bool CanDeletePartBill(string setName, string[] partNos, string[] billItemNos)
        {
            // With nothing to check, deletion is allowed.
            if (partNos == null && billItemNos == null)
                return true;
            StringBuilder strSql = new StringBuilder();
            if (partNos != null)
            {
                // Builds one WHERE clause shared by both checks below. For example, parts {P1} and
                // bills {B7} give: Where BillItemNo In(Select BillItemNo From T_AttrBill Where
                // PartNo In('P1')) Or BillItemNo In('B7').
                strSql.Append("Where BillItemNo In(");
                strSql.Append("Select BillItemNo From T_AttrBill Where PartNo In(");
                int iCount = partNos.Length;
                for (int i = 0; i < iCount; i++)
                {
                    strSql.Append("'");
                    strSql.Append(QuoteSafe(partNos[i]));
                    strSql.Append("'");
                    strSql.Append(",");
                }
                strSql.Remove(strSql.Length - 1, 1);
                strSql.Append(")");
                strSql.Append(")");
            }
            if (billItemNos != null)
            {
                strSql.Append(strSql.Length == 0 ? "Where BillItemNo In(" : " Or BillItemNo In(");
                int iCount = billItemNos.Length;
                for (int i = 0; i < iCount; i++)
                {
                    strSql.Append("'");
                    strSql.Append(QuoteSafe(billItemNos[i]));
                    strSql.Append("'");
                    strSql.Append(",");
                }
                strSql.Remove(strSql.Length - 1, 1);
                strSql.Append(")");
            }
            string whereSql = strSql.ToString();
            strSql.Remove(0, strSql.Length);
            bool bResult = true;
            // The first check counts T_MidBookList rows. A non-zero count makes the answer false,
            // and the T_AltList check is skipped.
            strSql.Append("Select Count(*) From T_MidBookList ");
            strSql.Append(whereSql);
            string[][] results = CommonManage.GetNeedData(strSql.ToString(),setName);
            strSql.Remove(0, strSql.Length);
            int iCounter = 0;
            // A null result or a null first cell counts as zero rows, which allows the delete.
            if (results != null && results[0][0] != null)
                iCounter = int.Parse(results[0][0]);
            bResult = (iCounter == 0);
            if (bResult)
            {
                strSql.Append("Select Count(*) From T_AltList  ");
                strSql.Append(whereSql);
                results = CommonManage.GetNeedData(strSql.ToString(),setName);
                strSql.Remove(0, strSql.Length);
                iCounter = 0;
                if (results != null && results[0][0] != null)
                    iCounter = int.Parse(results[0][0]);
                bResult = (iCounter == 0);
            }
            return bResult;
        }
        #endregion

        #region 其它费用

        /// <summary>
        /// 获取系统定义的其它费用
        /// </summary>
        /// <param name="setName">连接集合名称</param>
        /// <returns></returns>
        public T_SysOtherCostEntity[] GetSysOtherCost(string setName)
        {
            DataEntityBase[] entitys = DataEntityManageMain.GetInstance().GetAll(
                typeof(T_SysOtherCostEntity), setName);
            if (entitys == null)
                return null;
            T_SysOtherCostEntity[] ret = new T_SysOtherCostEntity[entitys.Length];
            for (int i = 0; i < entitys.Length; i++)
                ret[i] = entitys[i] as T_SysOtherCostEntity;
            return ret;
        }

        /// <summary>
        /// 获取其它费用在计量和计价中使用的费用代码
        /// </summary>
        /// <param name="setName">连接集合名称</param>
        /// <returns></returns>
        public string[] GetOtherCostCode(string setName)
        {
            // Merges the distinct CostCode values of T_MPayAMTRule with the ListCode values of
            // T_PayCert. Null codes are skipped, and the Hashtable drops codes that appear in
            // both, so each code is kept once in first-seen order.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("Select Distinct CostCode From T_MPayAMTRule ");
            string[][] results = CommonManage.GetNeedData(strSql.ToString(), setName);
            Hashtable hashCost = new Hashtable();
            ArrayList arrayCost = new ArrayList();
            int i, j;
            if (results != null)
            {
                j = results.Length;
                for (i = 0; i < j; i++)
                    if (results[i][0] != null)
                    {
                        hashCost.Add(results[i][0], null);
                        arrayCost.Add(results[i][0]);
                    }
            }
            strSql.Remove(0, strSql.Length);
            strSql.Append("Select Distinct ListCode From T_PayCert ");
            results = CommonManage.GetNeedData(strSql.ToString(), setName);
            if (results != null)
            {
                j = results.Length;
                for (i = 0; i < j; i++)
                    if (results[i][0] != null && !hashCost.Contains(results[i][0]))
                    {
                        hashCost.Add(results[i][0], null);
                        arrayCost.Add(results[i][0]);
                    }
            }
            string[] tmp = null;
            // Returns null rather than an empty array when no code was found.
            if (arrayCost.Count > 0)
            {
                tmp = new string[arrayCost.Count];
                arrayCost.CopyTo(tmp);
            }
            return tmp;
        }

        /// <summary>
        /// 保存标段其它费用合同金额数据
        /// </summary>
        /// <param name="setName">连接集合名称</param>
        /// <param name="sectNo">标段编号</param>
        /// <param name="entitys">台帐实体</param>
        /// <returns></returns>
        public bool SaveSectContractAMTDatas(string setName, string sectNo, T_SectContractAMTEntity[] entitys)
        {

            // Replaces the section's contract amounts: its existing rows are deleted in the same
            // Update call that writes entitys.
            string[] sql = new string[1];

            sql[0] = "Delete From T_SectContractAMT Where SectID = " + QuoteLiteral(sectNo);
            return DataEntityManageMain.GetInstance().Update(entitys, sql, null, setName);
        }

        public T_SectContractAMTEntity[] GetSectContractAMTDatas(string setName, string sectNo)
        {
            // Looks up the rows by the SectID column; T_SectContractAMT has no SectNo filter here.
            string[] conNames = new string[1];
            conNames[0] = "SectID";
            object[] conValues = new object[1];
            conValues[0] = sectNo;
            DataEntityBase[] o = DataEntityManageMain.GetInstance().GetWhere(
                typeof(T_SectContractAMTEntity), conNames, conValues, setName);
            if (o == null)
                return null;
            T_SectContractAMTEntity[] ret = new T_SectContractAMTEntity[o.Length];
            for (int i = 0; i < o.Length; i++)
                ret[i] = o[i] as T_SectContractAMTEntity;
            return ret;
        }

        /// <summary>
        /// 获取其它费用类型
        /// </summary>
        /// <param name="setName">连接集合名称</param>
        /// <param name="sectNo">标段ID</param>
        public SectContractAMT[] GetSectContractAMT(string setName, string sectNo)
        {

            // The columns are read by position below, so the select order SectID, ChapterID,
            // ContractAMT, Flag must stay as written.
            StringBuilder tmpBuffer = new StringBuilder();
            tmpBuffer.Append("Select SectID,ChapterID,ContractAMT,Flag ");
            tmpBuffer.Append("From T_SectContractAMT ");
            tmpBuffer.Append(" Where SectID = ");
            tmpBuffer.Append(QuoteLiteral(sectNo));
            DbAccess dbAccess = null;
            DataTable dt = new DataTable();
            int iCount = 0;

            try
            {

                dbAccess = GetDbAccess(setName);
                iCount = dbAccess.ExecQuery(
                    tmpBuffer.ToString(), dt);
                // Zero rows return null; the connection is still returned by the finally block.
                if (iCount == 0)
                {
                    dt.Dispose();
                    return null;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
                dt.Dispose();
                return null;
            }
            finally
            {
                if (dbAccess != null)
                    ReturnDbAccess(setName);
            }

            SectContractAMT[] ret = new SectContractAMT[iCount];
            for (int i = 0; i < iCount; i++)
            {
                ret[i] = new SectContractAMT();
                ret[i].SectID = dt.Rows[i][0].ToString();
                ret[i].ChapterID = dt.Rows[i][1].ToString();
                // ContractAMT is set only when the column is not DBNull, otherwise it keeps its
                // default. Flag becomes null when the value is not a string.
                if (dt.Rows[i][2] != DBNull.Value)
                    ret[i].ContractAMT = decimal.Parse(dt.Rows[i][2].ToString());
                ret[i].Flag = dt.Rows[i][3] as string;
            }
            return ret;
        }

        /// <summary>
        /// 保存分部与材数目的绑定信息
        /// </summary>
        /// <param name="setName">连接集合名称</param>
        /// <param name="bindInfos">和标准材料型式的绑定信息</param>
        /// <returns></returns>
        public bool SaveBind2PartData(string setName, PartBillBindInfo[] bindInfos)
        {
            // Sends one update per binding and no entities. A null SysPartNo writes SQL NULL,
            // which clears the binding. A null bindInfos array throws at its Length.
            string[] sql = new string[bindInfos.Length];
            StringBuilder tmpBuffer = new StringBuilder();
            for (int i = 0; i < bindInfos.Length; i++)
            {
                tmpBuffer.Append("update T_AttrBill set SysPartNo = ");
                if (bindInfos[i].SysPartNo == null)
                    tmpBuffer.Append("null ");
                else
                {
                    tmpBuffer.Append(QuoteLiteral(bindInfos[i].SysPartNo));
                    tmpBuffer.Append(" ");
                }
                tmpBuffer.Append("where BillItemNo = ");
                tmpBuffer.Append("'");
                tmpBuffer.Append(QuoteSafe(bindInfos[i].BillItemNo));
                tmpBuffer.Append("'");
                sql[i] = tmpBuffer.ToString();
                tmpBuffer.Remove(0, tmpBuffer.Length);
            }
            return DataEntityManageMain.GetInstance().Update(null, sql, null, setName);
        }

        /// <summary>
        /// 验证初始化密码
        /// </summary>
        /// <param name="pwd"></param>
        /// <param name="regName"></param>
        /// <returns></returns>
        private bool ValidInitPWD(string pwd, string regName)
        {
            // Builds the expected password from today's date in yyyyMMdd form. One character of
            // regName goes in after the year; with two or more, the second goes in at index 7 and
            // the rest is appended. For example, "AB" gives yyyyAMMBdd and "ABCD" gives
            // yyyyAMMBddCD. An empty regName reaches the else branch, and indexing it throws.
            string todayStr = DateTime.Today.ToString("yyyyMMdd");
            if (regName.Length == 1)
                todayStr = todayStr.Insert(4, regName);
            else if (regName.Length == 2)
            {
                todayStr = todayStr.Insert(4, regName[0].ToString());
                todayStr = todayStr.Insert(7, regName[1].ToString());
            }
            else
            {
                todayStr = todayStr.Insert(4, regName[0].ToString());
                todayStr = todayStr.Insert(7, regName[1].ToString());
                todayStr += regName.Substring(2, regName.Length - 2);
            }
            return todayStr == pwd; 
        }

        /// <summary>
        /// 初始化支付数据
        /// </summary>
        /// <param name="setName">连接集合名称</param>
        /// <param name="initOption">初始化选项</param>
        /// <param name="pwd">初始化密码</param>
        /// <param name="regName">校验码</param>
        /// <returns></returns>
        public bool InitPayDatas(string setName, InitOption initOption, string pwd, string regName)
        {
            // A null password or regName, or a mismatch, throws before any SQL is built, so
            // nothing is deleted.
            if (pwd == null || regName == null || !ValidInitPWD(pwd, regName))
                throw new Exception("初始化密码错误!");
            StringBuilder strSql = new StringBuilder();
            string sectSql = null;
            // sectSql becomes " where SectNo = '…'" when a section is given. Otherwise it stays
            // null, appends as nothing, and every delete below then covers all sections.
            if (initOption.SectID != null)
            {
                strSql.Append(" where SectNo = ");
                strSql.Append(QuoteLiteral(initOption.SectID));
                sectSql = strSql.ToString();
                strSql.Remove(0, strSql.Length);
            }
            string sectCompSql = null ;
            // sectCompSql narrows to one SessionCode, but only together with a section. A
            // SessionCode given without a SectID is ignored.
            if (initOption.SectID != null)
            {
             	strSql.Append(" where SectNo = ");
                strSql.Append(QuoteLiteral(initOption.SectID));
                if (initOption.SessionCode != null)
                {
                    strSql.Append(" and ");
                    strSql.Append("SessionCode = ");
                    strSql.Append(QuoteLiteral(initOption.SessionCode));
                }
                 sectCompSql = strSql.ToString();
                strSql.Remove(0, strSql.Length);
            }
            ArrayList sqlList = new ArrayList();
            // Clears prices and contract amounts. T_SectContractAMT keys on SectID, so it gets its
            // own WHERE clause instead of sectSql.
            if (initOption.IsBargainAccount)
            {
                strSql.Append("delete from T_AttrBillPrice ");
                strSql.Append(sectSql);
                sqlList.Add(strSql.ToString());
                strSql.Remove(0, strSql.Length);

                strSql.Append("delete from T_SectContractAMT ");
                if (initOption.SectID != null)
                {
             	   strSql.Append("where SectID = ");
        	       strSql.Append(QuoteLiteral(initOption.SectID));
                }
                sqlList.Add(strSql.ToString());
                strSql.Remove(0, strSql.Length);
            }
            // Clears the whole ledger of the scope. The alteration children (lists, temp parts and
            // affixes) are deleted through subqueries on T_Alt, so they are queued before T_Alt
            // itself. Otherwise the subqueries would find no AltMainNo values.
            if (initOption.IsPayAccount)
            {
                strSql.Append("delete from T_AttrBill ");
                strSql.Append(sectSql);
                sqlList.Add(strSql.ToString());
                strSql.Remove(0, strSql.Length);

                strSql.Append("delete from T_AttrPart ");
                strSql.Append(sectSql);
                sqlList.Add(strSql.ToString());
                strSql.Remove(0, strSql.Length);

                strSql.Append("delete from T_AltList ");
                strSql.Append("where AltMainNo in(");
                strSql.Append("select AltMainNo from T_Alt ");
                strSql.Append(sectSql);
                strSql.Append(")");
                sqlList.Add(strSql.ToString());
                strSql.Remove(0, strSql.Length);

                strSql.Append("delete from T_AttrPartTmp ");
                strSql.Append("where AltMainNo in(");
                strSql.Append("select AltMainNo from T_Alt ");
                strSql.Append(sectSql);
                strSql.Append(")");
                sqlList.Add(strSql.ToString());
                strSql.Remove(0, strSql.Length);

                strSql.Append("delete from T_AltAffix ");
                strSql.Append("where AltMainNo in(");
                strSql.Append("select AltMainNo from T_Alt ");
                strSql.Append(sectSql);
                strSql.Append(")");
                sqlList.Add(strSql.ToString());
                strSql.Remove(0, strSql.Length);

                strSql.Append("delete from T_AltAudit ");
                strSql.Append(sectSql);
                sqlList.Add(strSql.ToString());
                strSql.Remove(0, strSql.Length);

                strSql.Append("delete from T_Alt ");
                strSql.Append(sectSql);
                sqlList.Add(strSql.ToString());
                strSql.Remove(0, strSql.Length);

                strSql.Append("delete from T_MidBookAudit ");
                strSql.Append(sectSql);
                sqlList.Add(strSql.ToString());
                strSql.Remove(0, strSql.Length);

                strSql.Append("delete from T_MidBookList ");
                strSql.Append(sectSql);
                sqlList.Add(strSql.ToString());
                strSql.Remove(0, strSql.Length);

                strSql.Append("delete from T_PayCert ");
                strSql.Append(sectSql);
                sqlList.Add(strSql.ToString());
                strSql.Remove(0, strSql.Length);
            }
            // The next groups run only when IsPayAccount is off, because that option already
            // queued these tables. CompBill clearing removes audit, mid-book and pay-certificate
            // rows within the section and, if given, the session.
            if (!initOption.IsPayAccount && initOption.IsCompBill)
            {
                strSql.Append("delete from T_MidBookAudit ");
                strSql.Append(sectCompSql);
                sqlList.Add(strSql.ToString());
                strSql.Remove(0, strSql.Length);

                strSql.Append("delete from T_MidBookList ");
                strSql.Append(sectCompSql);
                sqlList.Add(strSql.ToString());
                strSql.Remove(0, strSql.Length);

                strSql.Append("delete from T_PayCert ");
                strSql.Append(sectCompSql);
                sqlList.Add(strSql.ToString());
                strSql.Remove(0, strSql.Length);
            }
            // IsCompBillIdea alone removes only the audit rows and keeps the mid-book entries.
            if (!initOption.IsPayAccount && !initOption.IsCompBill && initOption.IsCompBillIdea)
            {
                strSql.Append("delete from T_MidBookAudit ");
                strSql.Append(sectCompSql);
                sqlList.Add(strSql.ToString());
                strSql.Remove(0, strSql.Length);
            }

            // The alteration-only clear uses the same child-first order as in the IsPayAccount
            // branch.
            if (!initOption.IsPayAccount && initOption.IsAlt)
            {
                strSql.Append("delete from T_AltList ");
                strSql.Append("where AltMainNo in(");
                strSql.Append("select AltMainNo from T_Alt ");
                strSql.Append(sectSql);
                strSql.Append(")");
                sqlList.Add(strSql.ToString());
                strSql.Remove(0, strSql.Length);

                strSql.Append("delete from T_AttrPartTmp ");
                strSql.Append("where AltMainNo in(");
                strSql.Append("select AltMainNo from T_Alt ");
                strSql.Append(sectSql);
                strSql.Append(")");
                sqlList.Add(strSql.ToString());
                strSql.Remove(0, strSql.Length);

                strSql.Append("delete from T_AltAffix ");
                strSql.Append("where AltMainNo in(");
                strSql.Append("select AltMainNo from T_Alt ");
                strSql.Append(sectSql);
                strSql.Append(")");
                sqlList.Add(strSql.ToString());
                strSql.Remove(0, strSql.Length);

                strSql.Append("delete from T_AltAudit ");
                strSql.Append(sectSql);
                sqlList.Add(strSql.ToString());
                strSql.Remove(0, strSql.Length);

                strSql.Append("delete from T_Alt ");
                strSql.Append(sectSql);
                sqlList.Add(strSql.ToString());
                strSql.Remove(0, strSql.Length);
            }

            // IsAltIdea alone removes only the alteration audit rows.
            if (!initOption.IsPayAccount && !initOption.IsAlt && initOption.IsAltIdea)
            {
                strSql.Append("delete from T_AltAudit ");
                strSql.Append(sectSql);
                sqlList.Add(strSql.ToString());
                strSql.Remove(0, strSql.Length);
            }

            if (!initOption.IsPayAccount && !initOption.IsCompBill && initOption.IsPayCert)
            {
                strSql.Append("delete from T_PayCert ");
                strSql.Append(sectCompSql);
                sqlList.Add(strSql.ToString());
                strSql.Remove(0, strSql.Length);
            }

            // Clears the payment rules and also the pay certificates, unless IsPayCert has already
            // queued that delete.
            if (!initOption.IsPayAccount && !initOption.IsCompBill && initOption.IsPayCertRule)
            {
                strSql.Append("delete from T_MPayAMTRule ");
                strSql.Append(sectCompSql);
                sqlList.Add(strSql.ToString());
                strSql.Remove(0, strSql.Length);

                if (!initOption.IsPayCert)
                {
                    strSql.Append("delete from T_PayCert ");
                    strSql.Append(sectCompSql);
                    sqlList.Add(strSql.ToString());
                    strSql.Remove(0, strSql.Length);
                }

            }

            // The workflow-definition clears do not depend on IsPayAccount, so they can be
            // combined with any option above.
            if (initOption.IsAltFlow)
            {
                strSql.Append("delete from T_AltAuditFlow ");
                strSql.Append(sectSql);
                sqlList.Add(strSql.ToString());
                strSql.Remove(0, strSql.Length);

                strSql.Append("delete from T_AltAuditFlowMain ");
                strSql.Append(sectSql);
                sqlList.Add(strSql.ToString());
                strSql.Remove(0, strSql.Length);
            }
            if (initOption.IsCompFlow)
            {
                strSql.Append("delete from T_MidBookAuditFlow ");
                strSql.Append(sectSql);
                sqlList.Add(strSql.ToString());
                strSql.Remove(0, strSql.Length);

                strSql.Append("delete from T_MidBookAuditFlowMain ");
                strSql.Append(sectSql);
                sqlList.Add(strSql.ToString());
                strSql.Remove(0, strSql.Length);
            }

            if (initOption.IsProgress)
            {
                strSql.Append("delete from T_AttrProgress ");
                strSql.Append(sectSql);
                sqlList.Add(strSql.ToString());
                strSql.Remove(0, strSql.Length);
            }
            // When no option was chosen, nothing is sent and the call counts as a success.
            if (sqlList.Count == 0)
                return true;
            string[] clearSql = new string[sqlList.Count];
            sqlList.CopyTo(clearSql);
         return DataEntityManageMain.GetInstance().Update(null,clearSql,null, setName);
 
        }
        #endregion

        #region 工程量管理计算方式
        /// <summary>
        /// 获取计量规则中是否按金额汇总的设定
        /// </summary>
        public bool GetIsSumAMT(string setName)
        {
            // With no settings row, the answer is false.
            T_PrjPayPropEntity prjProp = GetPrjPayPropEntity(setName);
            if (prjProp == null)
                return false;
            return prjProp.IsSumAMT;
        }

        /// <summary>
        /// 获取计价小数设定
        /// </summary>
        /// <param name="setName"></param>
        /// <returns></returns>
        public int GetAMTPrecision(string setName)
        {
            T_PrjPayPropEntity prjProp = GetPrjPayPropEntity(setName);
            // A missing or blank setting gives 0 decimals. A non-numeric value makes int.Parse
            // throw.
            if (prjProp == null || string.IsNullOrWhiteSpace(prjProp.AMTPrecision))
                return 0;
            return int.Parse(prjProp.AMTPrecision);
        }

        /// <summary>
        /// 获取计量单价转换精度
        /// </summary>
        /// <param name="setName"></param>
        /// <returns>{设计、变更、签证、报废}</returns>
        public decimal[] GetQuantityPricePer(string setName)
        {
            T_PrjPayPropEntity prjProp = GetPrjPayPropEntity(setName);
            // Each factor defaults to 1 and is replaced only by a non-blank stored value. For
            // example, DesignPricePer "100" alone gives {100, 1, 1, 1}.
            decimal[] result = new decimal[4] { 1, 1, 1, 1 };
            if (prjProp != null)
            {
                if (!string.IsNullOrWhiteSpace(prjProp.DesignPricePer))
                    result[0] = decimal.Parse(prjProp.DesignPricePer);
                if (!string.IsNullOrWhiteSpace(prjProp.BargainPricePer))
                    result[1] = decimal.Parse(prjProp.BargainPricePer);
                if (!string.IsNullOrWhiteSpace(prjProp.ChangePricePer))
                    result[2] = decimal.Parse(prjProp.ChangePricePer);
                if (!string.IsNullOrWhiteSpace(prjProp.AbandonPricePer))
                    result[3] = decimal.Parse(prjProp.AbandonPricePer);
            }
            return result;

        }

        /// <summary>
        /// 获取计量规则
        /// </summary>
        /// <param name="setName"></param>
        /// <returns></returns>
        public T_PrjPayPropEntity GetPrjPayPropEntity(string setName)
        {

            // Only the first row returned by GetAll is used as the project's settings.
            DataEntityBase[] entitys = DataEntityManageMain.GetInstance().GetAll(
              typeof(T_PrjPayPropEntity), setName);
            if (entitys == null)
                return null;
            return entitys[0] as T_PrjPayPropEntity;
        }

        /// <summary>
        /// 获取计量规则
        /// </summary>
        /// <param name="setName"></param>
        /// <returns></returns>
        public T_PrjQuantityPrecisionEntity[] GetQuantityPrecisions(string setName)
        {

            // Returns every quantity-precision row, cast element by element. Null means none.
            DataEntityBase[] entitys = DataEntityManageMain.GetInstance().GetAll(
              typeof(T_PrjQuantityPrecisionEntity), setName);
            if (entitys == null)
                return null;
            T_PrjQuantityPrecisionEntity[] result = new T_PrjQuantityPrecisionEntity[entitys.Length];
            for (int i = 0; i < entitys.Length; i++)
                result[i] = entitys[i] as T_PrjQuantityPrecisionEntity;
            return result;
        }
        #endregion

        #region 工程量管理保存工程计量方式
        public bool SavePrjPayProp(DataEntityBase[] entitys, string setName)
        {
            // Both tables are emptied without a filter and refilled from entitys in one Update
            // call, so the caller must pass the complete settings.
            string[] clearSql = new string[2];
            clearSql[0] = "delete from T_PrjPayProp ";
            clearSql[1] = "delete from T_PrjQuantityPrecision ";
            return DataEntityManageMain.GetInstance().Update(entitys, clearSql, null, setName);
        }
        #endregion

        #region 获取工程量清理数量
        /// <summary>
        /// 获取按清单汇总的工程量清理数据
        /// </summary>
        /// <param name="setName"></param>
        /// <param name="sectNo"></param>
        /// <returns></returns>
        public byte[] GetAltQuantitys(string setName,string sectNo,string altType)
        {
            // In the template, {2} is wrapped in quotes and {3} is not. AuditStatus is therefore
            // compared as a string, while the AltStatus constant is inserted as it stands.
            string[] reals = new string[4];
            reals[0] = QuoteLiteral(sectNo);
            reals[1] = QuoteLiteral(altType);
            reals[2] = AltConst.csFinishedStatus;
            reals[3] = AltConst.csAltFinishedStatus;
            StringBuilder tmpBuffer = new StringBuilder();
            // Sums the T_AltList quantities per bill item for the section's alterations of one
            // type in the finished statuses. Alterations without list rows fall into a group with
            // a null BillItemNo.
            tmpBuffer.Append("select l.BillItemNo,sum(l.Quantity) as AltQuantity ");
            tmpBuffer.Append(" from T_Alt a ");
            tmpBuffer.Append("left join T_AltList l ");
            tmpBuffer.Append("on l.AltMainNo = a.AltMainNo ");
            tmpBuffer.Append("where a.SectNo = {0} and a.AltType = {1} ");
            tmpBuffer.Append(" and ");
            tmpBuffer.Append("a.AuditStatus = '{2}' and a.AltStatus = {3} ");
            tmpBuffer.Append("group by l.BillItemNo");
            string sql = string.Format(tmpBuffer.ToString(),reals);
            tmpBuffer.Remove(0, tmpBuffer.Length);
            DataTable dt = ClassDataFiller.GetInstance().GetDataTableBySql(setName, sql);
            if (dt == null || dt.Rows.Count == 0)
                return null;
            // The DataTable is wrapped in a one-element object array before ConvertObj2Byte.
            object[] data = new object[1];
            data[0] = dt;
            return DataZipper.GetInstance().ConvertObj2Byte(data);

        }
        #endregion

        #region 工程量管理保存其它费用
        public bool SaveOtherCosts(string setName, DataEntityBase[] entitys, string[] deleteDatas)
        {
            // One delete per OtherCostNo, then the changed cost entities, in one Update call.
            ArrayList sqlList = new ArrayList();
            StringBuilder tmpBuffer;
            int i;
            if (deleteDatas != null)
            {
                tmpBuffer = new StringBuilder();
                for (i = 0; i < deleteDatas.Length; i++)
                {
                    tmpBuffer.Append("delete from T_SysOtherCost where OtherCostNo = ");
                    tmpBuffer.Append(QuoteLiteral(deleteDatas[i]));
                    sqlList.Add(tmpBuffer.ToString());
                    tmpBuffer.Remove(0, tmpBuffer.Length);
                }
            }
            string[] tSql = null;
            if (sqlList.Count > 0)
            {
                tSql = new string[sqlList.Count];
                sqlList.CopyTo(tSql);
            }

            return DataEntityManageMain.GetInstance().Update(entitys, tSql, null, setName);

        }
        #endregion

        #region 合同工程量(分部清单结构)
        #region 验证
        public bool SectIsExists(string sysSetName, string sectNo)
        {
            StringBuilder strSql = new StringBuilder();
            // Runs on the connection the caller passes (the system set). The count is read as int,
            // so zero, a null table or no rows all mean the section does not exist.
            strSql.Append("select count(*) from T_AttrBidSect where SectID = ");
            strSql.Append(QuoteLiteral(sectNo));
            DataTable dt = ClassDataFiller.GetInstance().GetDataTableBySql(sysSetName, strSql.ToString());
            strSql.Remove(0, strSql.Length);
            if (dt == null || dt.Rows.Count == 0 || (int)dt.Rows[0][0] <= 0)
                return false;
            return true;
        }
        #endregion
        #endregion

        #region 期成本报表使用的方法
        /// <summary>
        /// 获取本期计价分部清单序列号
        /// </summary>
        /// <param name="setName"></param>
        /// <param name="sectNo"></param>
        /// <returns></returns>
        public string[] GetNowCompBillItemNo(string setName, string sectNo)
        {
            // Covers every session of the section, because T_MidBookList is filtered by SectNo
            // only.
            StringBuilder tmpBuffer = new StringBuilder();
            tmpBuffer.Append("select distinct BillItemNo from T_MidBookList where SectNo = ");
            tmpBuffer.Append(QuoteLiteral(sectNo));
            DataTable dt = ClassDataFiller.GetInstance().GetDataTableBySql(setName, tmpBuffer.ToString());
            if (dt == null || dt.Rows.Count == 0)
                return null;
            string[] result = new string[dt.Rows.Count];
            for (int i = 0; i < dt.Rows.Count; i++)
                result[i] = dt.Rows[i]["BillItemNo"].ToString();
            return result;
        }

        /// <summary>
        /// 获取本期计价调试合同编号(-1：零星清单)
        /// </summary>
        /// <param name="setName"></param>
        /// <param name="sectNo"></param>
        /// <returns></returns>
        public string[] GetNowCompAltMainNo(string setName, string sectNo)
        {
            // Returns the distinct AltMainNo values recorded in the section's mid-book rows.
            StringBuilder tmpBuffer = new StringBuilder();
            tmpBuffer.Append("select distinct AltMainNo from T_MidBookList where SectNo = ");
            tmpBuffer.Append(QuoteLiteral(sectNo));
            DataTable dt = ClassDataFiller.GetInstance().GetDataTableBySql(setName, tmpBuffer.ToString());
            if (dt == null || dt.Rows.Count == 0)
                return null;
            string[] result = new string[dt.Rows.Count];
            for (int i = 0; i < dt.Rows.Count; i++)
                result[i] = dt.Rows[i]["AltMainNo"].ToString();
            return result;
        }

        #endregion

        #region 导入工程量
        /// <summary>
        /// 导入工程量
        /// </summary>
        /// <param name="setName"></param>
        /// <param name="sectNo"></param>
        /// <param name="entitys"></param>
        /// <returns></returns>
        public bool ImportAccountDatas(string setName,string sectNo,
            DataEntityBase[] entitys)
        {
            // Clears the section before the import: parts, bills, alteration lists (through T_Alt,
            // before T_Alt itself), alterations, clearance main rows and clearance rows.
            string[] clearSql = new string[6];
            StringBuilder tmpBuffer = new StringBuilder();
            tmpBuffer.Append("delete from T_AttrPart where SectNo = ");
            tmpBuffer.Append(QuoteLiteral(sectNo));
            clearSql[0] = tmpBuffer.ToString();
            tmpBuffer.Remove(0,tmpBuffer.Length);
            tmpBuffer.Append("delete from T_AttrBill where SectNo = ");
            tmpBuffer.Append(QuoteLiteral(sectNo));
            clearSql[1] = tmpBuffer.ToString();
            tmpBuffer.Remove(0, tmpBuffer.Length);

            // 删除零星工程量
            tmpBuffer.Append("delete from T_AltList where AltMainNo in( ");
            tmpBuffer.Append("select AltMainNo from T_Alt where SectNo = ");
            tmpBuffer.Append(QuoteLiteral(sectNo));
            tmpBuffer.Append(")");
            clearSql[2] = tmpBuffer.ToString();
            tmpBuffer.Remove(0, tmpBuffer.Length);
            tmpBuffer.Append("delete from T_Alt where SectNo = ");
            tmpBuffer.Append(QuoteLiteral(sectNo));
            clearSql[3] = tmpBuffer.ToString();
            tmpBuffer.Remove(0, tmpBuffer.Length);

            tmpBuffer.Append("delete from T_QuantityClearMain where SectNo = ");
            tmpBuffer.Append(QuoteLiteral(sectNo));
            clearSql[4] = tmpBuffer.ToString();
            tmpBuffer.Remove(0, tmpBuffer.Length);

            tmpBuffer.Append("delete from T_QuantityClear where SectNo = ");
            tmpBuffer.Append(QuoteLiteral(sectNo));
            clearSql[5] = tmpBuffer.ToString();
            tmpBuffer.Remove(0, tmpBuffer.Length);

            // 计算(设计工程量=设计数量 + 工程量清理)
            tmpBuffer.Append("update T_AttrBill set ");
            tmpBuffer.Append("DesignQuantity = IsNull(OrginQuantity,0)");
            tmpBuffer.Append(" + ");
            tmpBuffer.Append(
                "IsNull((select sum(Quantity) from T_QuantityClear where BillItemNo = b.BillItemNo),0) ");
            tmpBuffer.Append("from T_AttrBill b where SectNo = ");
            tmpBuffer.Append(QuoteLiteral(sectNo));
            string[] finallySql = new string[1] { tmpBuffer.ToString() };
            tmpBuffer.Remove(0, tmpBuffer.Length);
            return DataEntityManageMain.GetInstance().Update(
                 entitys, clearSql, finallySql, setName);
        }
        #endregion

        #region 工程量清理
        /// <summary>
        /// 工程量是否是整数
        /// </summary>
        /// <param name="setName"></param>
        /// <returns></returns>
        public bool ContractAMTIsInt(string setName,string sectNo)
        {
            // With no row or a null IsInt, the section is treated as whole-number. Otherwise the
            // stored bit is returned.
            StringBuilder tmpBuffer = new StringBuilder();
            tmpBuffer.Append("select IsInt from T_ContractPrecision where SectNo = ");
            tmpBuffer.Append(QuoteLiteral(sectNo));
            DataTable dt = ClassDataFiller.GetInstance().GetDataTableBySql(setName, tmpBuffer.ToString());
            if (dt == null || dt.Rows.Count == 0 || SysTool.IsNull(dt.Rows[0][0]))
                return true;
            return (bool)dt.Rows[0][0];
        }

        public string[] GetExistsQCIDs(string setName, string sectNo)
        {
            // Returns the section's clearance keys as strings, or null when there are none.
            StringBuilder tmpBuffer = new StringBuilder();
            tmpBuffer.Append("select QCID from T_QuantityClear where SectNo = ");
            tmpBuffer.Append(QuoteLiteral(sectNo));
            DataTable dt = ClassDataFiller.GetInstance().GetDataTableBySql(setName, tmpBuffer.ToString());
            if (dt == null || dt.Rows.Count == 0)
                return null;
            string[] result = new string[dt.Rows.Count];
            for (int i = 0; i < result.Length; i++)
                result[i] = dt.Rows[i][0].ToString();
            return result;
        }
        #region 查询清理的工程量
        public T_QuantityClearEntity[] GetClearQuantities(string setName, string sectNo)
        {
            // Array.CopyTo checks each element, so a returned entity that is not a
            // T_QuantityClearEntity throws, unlike the as-casts used elsewhere.
            string[] conNames = new string[]{"SectNo"};
            object[] conValues = new object[]{sectNo};
            DataEntityBase[] results = DataEntityManageMain.GetInstance().GetWhere(
                typeof(T_QuantityClearEntity), conNames, conValues,setName);
            if (results == null)
                return null;
            T_QuantityClearEntity[] qClears = new T_QuantityClearEntity[results.Length];
            results.CopyTo(qClears,0);
            return qClears;
        }
        public byte[] GetClearQuantityDatas(string setName, string sectNo)
        {
            // Packs the same section's clearance rows with Convert2Byte. Null when there are none.
            T_QuantityClearEntity[] entitys = GetClearQuantities(setName, sectNo);
            if (entitys == null)
                return null;
            return DataZipper.GetInstance().Convert2Byte(entitys);
        }

        public T_QuantityClearMainEntity[] GetClearInfos(string setName, string sectNo)
        {
            // Returns the section's clearance headers in OrderNo order.
            StringBuilder tmpBuffer = new StringBuilder();
            tmpBuffer.Append(MakeSelectSql(typeof(T_QuantityClearMainEntity)));
            tmpBuffer.Append(" where SectNo = ");
            tmpBuffer.Append(QuoteLiteral(sectNo));
            tmpBuffer.Append(" Order by OrderNo ");
            DataTable dt = ClassDataFiller.GetInstance().GetDataTableBySql(setName, tmpBuffer.ToString());
            if (dt == null || dt.Rows.Count == 0)
                return null;
            T_QuantityClearMainEntity[] clearInfos = new T_QuantityClearMainEntity[dt.Rows.Count];
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                clearInfos[i] = new T_QuantityClearMainEntity();
                clearInfos[i].FillData(dt.Rows[i]);
            }
            return clearInfos;
        }
        #endregion

        #region 保存工程量清理
        public bool SaveClearMainInfo(string setName, string sectNo, 
            DataEntityBase[] entitys, string[] deleteDatas)
        {
            // For each deleted ClearID, the child T_QuantityClear rows are queued before their
            // T_QuantityClearMain header.
            ArrayList sqlList = new ArrayList();
            StringBuilder tmpBuffer = new StringBuilder();
            string[] flushSql = null;
            int i;
            if (deleteDatas != null)
            {
                for (i = 0; i < deleteDatas.Length; i++)
                {
                    tmpBuffer.Append("delete from T_QuantityClear where ");
                    tmpBuffer.Append("ClearID = ");
                    tmpBuffer.Append(QuoteLiteral(deleteDatas[i]));
                    sqlList.Add(tmpBuffer.ToString());
                    tmpBuffer.Remove(0, tmpBuffer.Length);

                    tmpBuffer.Append("delete from T_QuantityClearMain where ");
                    tmpBuffer.Append("ClearID = ");
                    tmpBuffer.Append(QuoteLiteral(deleteDatas[i]));
                    sqlList.Add(tmpBuffer.ToString());
                    tmpBuffer.Remove(0, tmpBuffer.Length);
                }

                // The DesignQuantity recompute is built only when something was deleted. It uses
                // OrginQuantity plus the remaining clearance sums, without AdditionalQuantity.
                tmpBuffer.Append("update T_AttrBill set ");
                tmpBuffer.Append("DesignQuantity = IsNull(OrginQuantity,0)");
                tmpBuffer.Append(" + ");
                tmpBuffer.Append(
                    "IsNull((select sum(Quantity) from T_QuantityClear where BillItemNo = b.BillItemNo),0) ");
                tmpBuffer.Append("from T_AttrBill b where SectNo = ");
                tmpBuffer.Append(QuoteLiteral(sectNo));
                flushSql = new string[1] { tmpBuffer.ToString() };
                tmpBuffer.Remove(0, tmpBuffer.Length);
            }


            string[] tSql = null;
            if (sqlList.Count > 0)
            {
                tSql = new string[sqlList.Count];
                sqlList.CopyTo(tSql);
            }
            return DataEntityManageMain.GetInstance().Update(
         entitys, tSql,flushSql, setName);

        }
        #endregion
        #endregion

        #region 单位工程清单有效性核查表管理
        public bool SaveBillValidInfo(string setName, DataEntityBase[] entitys,string sectNo)
        {
            // Replaces the section's validity rows in one Update call.
            StringBuilder tmpBuffer = new StringBuilder();
            tmpBuffer.Append("delete from T_BillValidInfo where SectNo = ");
            tmpBuffer.Append(QuoteLiteral(sectNo));
            string[] clearSql = new string[] { tmpBuffer.ToString() };
            return DataEntityManageMain.GetInstance().Update(
                entitys, clearSql, null, setName);
        }

        public byte[] GetBillValidInfo(string setName)
        {
            StringBuilder tmpBuffer = new StringBuilder();
            // Reads every section's rows through MakeSelectSql with alias v, ordered by ListCode
            // and then SectNo.
            tmpBuffer.Append(MakeSelectSql(typeof(T_BillValidInfoEntity),"v"));
            tmpBuffer.Append(" order by ListCode,SectNo ");
            DataTable dt = ClassDataFiller.GetInstance().GetDataTableBySql(setName, tmpBuffer.ToString());
            if (dt == null || dt.Rows.Count == 0)
                return null;
            T_BillValidInfoEntity[] bVInfos = new T_BillValidInfoEntity[dt.Rows.Count];
            for (int i = 0; i < bVInfos.Length; i++)
            {
                bVInfos[i] = new T_BillValidInfoEntity();
                bVInfos[i].FillData(dt.Rows[i]);
            }
            return DataZipper.GetInstance().Convert2Byte(bVInfos);
        }

        public bool ClearBillValidInfo(string setName)
        {
            // Deletes every validity row of every section.
            string[] clearSql = new string[1]{"delete from T_BillValidInfo"};
            return DataEntityManageMain.GetInstance().Update(
                null, clearSql, null, setName);
        }
        #endregion

        /// <summary>
        /// 提取合同工程量清单
        /// </summary>
        /// <param name="setName"></param>
        /// <param name="specialtyCode"></param>
        /// <param name="sectNos"></param>
        /// <returns></returns>
        public byte[] RetrieveContractQuantity(string setName, string specialtyCode, string[] sectNos)
        {
            // Sums ContractQuantity per list item across the given sections for the chapters of
            // one specialty. The sections are filtered in the join condition, so items priced in
            // none of them still appear, with a null Quantity.
            StringBuilder tmpBuffer = new StringBuilder();
            tmpBuffer.Append("select c.ChapterID,c.ChapterCode,");
            tmpBuffer.Append("c.ChapterName,c.ChapterCodeRule,");
            tmpBuffer.Append("l.ListNo,l.ListCode,l.ListName,l.ItemUnit,");
            tmpBuffer.Append("Sum(p.ContractQuantity) as Quantity ");
            tmpBuffer.Append("from T_SysChapter c ");
            tmpBuffer.Append("left join T_SysPrjList l ");
            tmpBuffer.Append("on l.ChapterNo = c.ChapterID ");
            tmpBuffer.Append("left join T_AttrBillPrice p ");
            tmpBuffer.Append("on p.ListNo = l.ListNo ");
            tmpBuffer.Append(" and ");
            tmpBuffer.Append("p.SectNo in(");
            int i;
            for (i = 0; i < sectNos.Length; i++)
            {
                tmpBuffer.Append(QuoteLiteral(sectNos[i]));
                tmpBuffer.Append(",");
            }
            tmpBuffer.Remove(tmpBuffer.Length - 1, 1);
            tmpBuffer.Append(") ");
            tmpBuffer.Append("where c.ChapterID in (");
            tmpBuffer.Append("select distinct ChapterID from T_ChapterSpecialty ");
            tmpBuffer.Append(" where SpecialtyCode = ");
            tmpBuffer.Append(QuoteLiteral(specialtyCode));
            tmpBuffer.Append(") ");
            tmpBuffer.Append("group by c.ChapterID,c.ChapterCode,");
            tmpBuffer.Append("c.ChapterName,c.ChapterCodeRule,");
            tmpBuffer.Append("l.ListNo,l.ListCode,l.ListName,l.ItemUnit ");
            tmpBuffer.Append("order by c.ChapterID,c.ChapterCode,c.ChapterName,l.ListCode");
            DataTable dt = ClassDataFiller.GetInstance().GetDataTableBySql(setName, tmpBuffer.ToString());
            if (dt == null)
                return null;
            // The table is named T_Quantity before packing. An empty table is still returned; only
            // a null one gives null.
            dt.TableName = "T_Quantity";
            object[] objs = new object[] { dt };
            return DataZipper.GetInstance().ConvertObj2Byte(objs);
        }

        /// <summary>
        /// 保存零工工程量自动计算信息
        /// </summary>
        /// <param name="setName"></param>
        /// <param name="sectNo"></param>
        /// <param name="entitys"></param>
        /// <returns></returns>
        public bool SaveAutoCalBill(string setName, string sectNo, DataEntityBase[] entitys)
        {
            // Replaces the section's auto-calculation and exclusion settings. Only when that save
            // succeeds are the quantities recomputed by UpdateAutoBillQuantity.
            string[] clearSql;
            string[] reals = new string[1]{QuoteLiteral(sectNo)};
            StringBuilder tmpBuffer = new StringBuilder();
            tmpBuffer.Append("delete from T_AutoCalBill where SectNo = {0} ");
            clearSql = new string[2] ;
            clearSql[0] = string.Format(tmpBuffer.ToString(), reals);

            tmpBuffer.Remove(0, tmpBuffer.Length);
            tmpBuffer.Append("delete from T_ExcludeBill where SectNo = {0} ");
            clearSql[1] = string.Format(tmpBuffer.ToString(), reals);
            tmpBuffer.Remove(0, tmpBuffer.Length);
            bool result =
                DataEntityManageMain.GetInstance().Update(
                entitys, clearSql, null, setName);
            if (result)
                result = UpdateAutoBillQuantity(setName, sectNo);
            return result;
        }
        /// <summary>
        /// 更新自动计算工程量
        /// </summary>
        /// <param name="setName"></param>
        /// <param name="sectNo"></param>
        /// <returns></returns>
        public bool UpdateAutoBillQuantity(string setName, string sectNo)
        {
            // Reads each auto-calculated list item with its CalPer and this section's price. A
            // section without such items needs no update and counts as success.
            string[] reals = new string[1] { QuoteLiteral(sectNo) };
            StringBuilder tmpBuffer = new StringBuilder();
            tmpBuffer.Append("select a.ListNo,a.CalPer,p.ItemPrice,p.TempPrice ");
            tmpBuffer.Append("from T_AutoCalBill a ");
            tmpBuffer.Append("left join T_AttrBillPrice p ");
            tmpBuffer.Append("on p.ListNo = a.ListNo and p.SectNo = a.SectNo ");
            tmpBuffer.Append("where a.SectNo = {0}");
            string sql = string.Format(tmpBuffer.ToString(), reals);
            tmpBuffer.Remove(0, tmpBuffer.Length);
            DataTable dt = ClassDataFiller.GetInstance().GetDataTableBySql(setName, sql);
            if (dt == null || dt.Rows.Count == 0)
                return true;
            // The exclusion list is read here and used to keep those list items out of the base
            // total below.
            T_ExcludeBillEntity[] excludeBills = GetExcludeCalBill(setName, sectNo);
            // Base total: for each ListNo, (OrginQuantity + AdditionalQuantity + BargainQuantity +
            // clearance sum + alteration sum) × price is rounded to 0 decimals, then summed. The
            // price is ItemPrice, or TempPrice when ItemPrice is null or zero. For example, (10 +
            // 2 + 0 + 1 + 0) × 50 = 650.
            tmpBuffer.Append("select sum(AccountAMT) as TotalAccountAMT ");
            tmpBuffer.Append("from ");
            tmpBuffer.Append("( ");
            tmpBuffer.Append("select b.ListNo,");
            tmpBuffer.Append("Round((IsNull(OrginQuantity,0) + ");
            tmpBuffer.Append("IsNull(AdditionalQuantity,0) + ");
            tmpBuffer.Append("IsNull(BargainQuantity,0) + ");
            tmpBuffer.Append("IsNull(ClearQuantity,0) + ");
            tmpBuffer.Append("IsNull(AltQuantity,0)) * ");
            tmpBuffer.Append(" case ");
            tmpBuffer.Append("when ItemPrice is null or ItemPrice = 0 then TempPrice ");
            tmpBuffer.Append("else ItemPrice end ");
            tmpBuffer.Append(",0) as AccountAMT ");
            tmpBuffer.Append("from ");
            tmpBuffer.Append("( ");
            tmpBuffer.Append("select SectNo,ListNo,");
            tmpBuffer.Append("sum(OrginQuantity) as OrginQuantity,");
            tmpBuffer.Append("sum(AdditionalQuantity) as AdditionalQuantity,");
            tmpBuffer.Append("sum(BargainQuantity) as BargainQuantity ");
            tmpBuffer.Append("from T_AttrBill ");
            tmpBuffer.Append("where SectNo = {0} ");
            // Excluded items are removed only from the T_AttrBill subquery. The clearance and
            // alteration subqueries join on its ListNo, so they drop out too. Auto-calculated
            // items themselves count toward the total unless they are also in T_ExcludeBill.
            if (excludeBills != null)
            {
                tmpBuffer.Append(" and ");
                tmpBuffer.Append("ListNo not in(");
                for (int i = 0; i < excludeBills.Length; i++)
                {
                    tmpBuffer .Append(QuoteLiteral(excludeBills[i].ListNo));
                    tmpBuffer.Append(",");
                }
                tmpBuffer.Remove(tmpBuffer.Length - 1, 1);
                tmpBuffer.Append(") ");
            }
            tmpBuffer.Append("group by SectNo,ListNo ");
            tmpBuffer.Append(") b ");
            tmpBuffer.Append("left join ");
            tmpBuffer.Append("( ");
            tmpBuffer.Append("select b.ListNo,sum(q.Quantity) as ClearQuantity ");
            tmpBuffer.Append("from T_QuantityClearMain m ");
            tmpBuffer.Append("left join T_QuantityClear q ");
            tmpBuffer.Append("on q.ClearID = m.ClearID ");
            tmpBuffer.Append("left join T_AttrBill b ");
            tmpBuffer.Append("on b.BillItemNo = q.BillItemNo ");
            tmpBuffer.Append("where m.SectNo = {0} ");
            tmpBuffer.Append("group by b.ListNo ");
            tmpBuffer.Append(")c ");
            tmpBuffer.Append("on c.ListNo = b.ListNo ");
            tmpBuffer.Append("left join ");
            tmpBuffer.Append("( ");
            tmpBuffer.Append("select b.ListNo,sum(q.Quantity) as AltQuantity ");
            tmpBuffer.Append("from T_Alt m ");
            tmpBuffer.Append("left join T_AltList q ");
            tmpBuffer.Append("on q.AltMainNo = m.AltMainNo ");
            tmpBuffer.Append("left join T_AttrBill b ");
            tmpBuffer.Append("on b.BillItemNo = q.BillItemNo ");
            tmpBuffer.Append("where m.SectNo = {0} ");
            tmpBuffer.Append("group by b.ListNo ");
            tmpBuffer.Append(")a ");
            tmpBuffer.Append("on a.ListNo = b.ListNo ");
            tmpBuffer.Append("left join T_AttrBillPrice p ");
            tmpBuffer.Append("on p.ListNo = b.ListNo and p.SectNo = b.SectNo ");
            tmpBuffer.Append(") a ");
            sql = string.Format(tmpBuffer.ToString(), reals);
            tmpBuffer.Remove(0,tmpBuffer.Length);
            DataTable totalDt = ClassDataFiller.GetInstance().GetDataTableBySql(setName, sql);
            tmpBuffer.Remove(0, tmpBuffer.Length);
            if (totalDt == null || totalDt.Rows.Count == 0)
                return true;
            // A null sum (no rows) leaves the total at 0, which then sets every auto quantity to
            // 0.
            decimal totalAccountAmt = 0.0m ;
            if (!SysTool.IsNull(totalDt.Rows[0]["TotalAccountAMT"]))
                totalAccountAmt =(decimal) totalDt.Rows[0]["TotalAccountAMT"];
            totalDt.Dispose();
            totalDt = null;
            ArrayList newSql = new ArrayList();
            // Each auto quantity is Round(total × CalPer / ItemPrice, 2). For example, 650000 ×
            // 0.02 / 1300 = 10.00. A null or zero ItemPrice, or a zero total, gives 0.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow nRow = dt.Rows[i];
                decimal calPer = 0.0m;
                decimal itemPrice = 0.0m;
                decimal orginQuantity = 0.0m;
                string listNo = nRow["ListNo"].ToString();
                if (!SysTool.IsNull(nRow["CalPer"]))
                    calPer = (decimal)nRow["CalPer"];
                if (!SysTool.IsNull(nRow["ItemPrice"]))
                    itemPrice = (decimal)nRow["ItemPrice"];
                if (itemPrice == 0 || totalAccountAmt == 0)
                    orginQuantity = 0;
                else
                    orginQuantity = Util.Calculate.Round(totalAccountAmt * calPer /
                        itemPrice, 2);
                // 生成SQL 
                tmpBuffer.Append("update T_AttrBill set OrginQuantity = ");
                tmpBuffer.Append(orginQuantity);
                tmpBuffer.Append(" where SectNo = ");
                tmpBuffer.Append(QuoteLiteral(sectNo));
                tmpBuffer.Append(" and ");
                tmpBuffer.Append("ListNo = ");
                tmpBuffer.Append(QuoteLiteral(listNo));
                // The update targets every bill of the section with this ListNo, so several bill
                // items under one list item all receive the same OrginQuantity.
                newSql.Add(tmpBuffer.ToString());
                tmpBuffer.Remove(0,tmpBuffer.Length);
            }
            string[] execSql = new string[newSql.Count];
            newSql.CopyTo(execSql);
             return DataEntityManageMain.GetInstance().Update(
                 null, execSql, null, setName);

        }

        /// <summary>
        /// 获取零星工程量自动计算设置
        /// </summary>
        /// <param name="setName"></param>
        /// <param name="sectNo"></param>
        /// <returns></returns>
        public byte[] GetAutoCalBill(string setName, string sectNo)
        {
            // Packs the section's auto-calculation rows; null when there are none.
            string[] conNames = new string[]{"SectNo"};
            object[] conValues = new object[]{sectNo};
            DataEntityBase[] results = DataEntityManageMain.GetInstance().GetWhere(
                typeof(T_AutoCalBillEntity), conNames, conValues,setName);
            if (results == null)
                return null;
            return DataZipper.GetInstance().Convert2Byte(results);
        }

        /// <summary>
        /// 获取排除在外工程量
        /// </summary>
        /// <param name="setName"></param>
        /// <param name="sectNo"></param>
        /// <returns></returns>
        public byte[] GetExcludeCalBillBuffers(string setName, string sectNo)
        {
            // Packs the same rows that GetExcludeCalBill returns; null when there are none.
            DataEntityBase[] results = GetExcludeCalBill(setName, sectNo);
               if (results == null)
                return null;
            return DataZipper.GetInstance().Convert2Byte(results);
        }

        public T_ExcludeBillEntity[] GetExcludeCalBill(string setName,string sectNo)
        {
            string[] conNames = new string[] { "SectNo" };
            object[] conValues = new object[] { sectNo };
            DataEntityBase[] results = DataEntityManageMain.GetInstance().GetWhere(
                typeof(T_ExcludeBillEntity), conNames, conValues,setName);
            if (results == null)
                return null;
            // Array.CopyTo throws if any returned element is not a T_ExcludeBillEntity.
            T_ExcludeBillEntity[] excludeBills = new T_ExcludeBillEntity[results.Length];
             results.CopyTo(excludeBills,0);
             return excludeBills;
        }
        #region 获取标准材料合同数量
        public byte[] GetSysBillBySpecialityCode(string setName, string specialtyCode)
        {
            // The WHERE on cs.SpecialtyCode drops list items whose chapter has no row for this
            // specialty, so only that specialty's items are returned.
            StringBuilder tmpBuffer = new StringBuilder();
            tmpBuffer.Append("select l.ListNo,l.ChapterNo,l.ListCode,l.ListName,");
            tmpBuffer.Append("c.ChapterCode,c.ChapterName,c.ChapterCodeRule ");
            tmpBuffer.Append("from T_SysPrjList l ");
            tmpBuffer.Append("left join T_SysChapter c ");
            tmpBuffer.Append("on c.ChapterID = l.ChapterNo ");
            tmpBuffer.Append("left join T_ChapterSpecialty cs ");
            tmpBuffer.Append("on cs.ChapterID = c.ChapterID ");
            tmpBuffer.Append("where cs.SpecialtyCode = ");
            tmpBuffer.Append("'");
            tmpBuffer.Append(QuoteSafe(specialtyCode));
            tmpBuffer.Append("'");
            DataTable dt = ClassDataFiller.GetInstance().GetDataTableBySql(setName, tmpBuffer.ToString());
            tmpBuffer.Remove(0, tmpBuffer.Length);
            if (dt == null)
                return null;
            object[] objs = new object[] { dt };
            // The table is named T_ContractBill, packed, and then disposed. An empty table is
            // still packed and returned.
            dt.TableName = "T_ContractBill";
            byte[] result = DataZipper.GetInstance().ConvertObj2Byte(objs);
            dt.Dispose();
            dt = null;
            return result;
        }


        public byte[] GetSectContractBill(string sysSet,string setName,string specialtyCode)
        {
            StringBuilder tmpBuffer = new StringBuilder();
            // Step one runs on the system connection (sysSet) to find the specialty's sections.
            // Step two reads their prices on setName, which is why two connection names are
            // needed.
            tmpBuffer.Append("select SectID from T_AttrBidSect ");
            tmpBuffer.Append("where SpecialtyCode = ");
            tmpBuffer.Append("'");
            tmpBuffer.Append(QuoteSafe(specialtyCode));
            tmpBuffer.Append("'");
            DataTable dt = ClassDataFiller.GetInstance().GetDataTableBySql(sysSet,tmpBuffer.ToString());
            tmpBuffer.Remove(0, tmpBuffer.Length);
            if (dt == null || dt.Rows.Count == 0)
                return null;
            string[] reals = new string[dt.Rows.Count];
            for (int i = 0; i < dt.Rows.Count; i++)
                reals[i] = dt.Rows[i][0].ToString();
            dt.Dispose();
            dt = null;
            // Each price row carries its section's ContractAMTPrecision through a left join, which
            // is null when the section has no T_AttrPayProp row.
            tmpBuffer.Append("select p.ListNo,p.IsNewPrice,p.IsTemp,p.ItemPrice,p.TempPrice,");
            tmpBuffer.Append("p.ContractQuantity,p.SectNo,");
            tmpBuffer.Append("p.IsInterim,p.IsNewPrice,p.NewPriceDate,prop.ContractAMTPrecision ");
            tmpBuffer.Append("from T_AttrBillPrice p ");
            tmpBuffer.Append("left join T_AttrPayProp prop ");
            tmpBuffer.Append("on prop.SectID = p.SectNo ");
            tmpBuffer.Append("where p.SectNo in(");
            for (int i = 0; i < reals.Length; i++)
            {
                tmpBuffer.Append(QuoteLiteral(reals[i]));
                tmpBuffer.Append(",");
            }
            tmpBuffer.Remove(tmpBuffer.Length - 1, 1);
            tmpBuffer.Append(") ");
            dt = ClassDataFiller.GetInstance().GetDataTableBySql(setName,tmpBuffer.ToString());
            tmpBuffer.Remove(0, tmpBuffer.Length);
            if (dt == null || dt.Rows.Count == 0)
                return null;
            object[] objs = new object[] { dt };
            return DataZipper.GetInstance().ConvertObj2Byte(objs);
        }

        #endregion

        #region 工程量变更
        /// <summary>
        /// 获取临时清单的合同单价(首次做变更申请，如果单价不足需要计算合同单价－依赖？材料)
        /// </summary>
        /// <param name="setName"></param>
        /// <param name="sectNo">得到作业标段编号</param>
        /// <returns></returns>
        public byte[] GetTempAttrBillPrice(string setName, string sectNo)
        {
            // Returns only the section's price rows flagged IsTemp = 1, packed with Convert2Byte.
            StringBuilder tmpBuffer = new StringBuilder();
            tmpBuffer.Append(MakeSelectSql(typeof(T_AttrBillPriceEntity)));
            tmpBuffer.Append(" where SectNo = ");
            tmpBuffer.Append(QuoteLiteral(sectNo));
            tmpBuffer.Append(" and ");
            tmpBuffer.Append("IsTemp = 1 ");
            DataTable dt = ClassDataFiller.GetInstance().GetDataTableBySql(setName, tmpBuffer.ToString());
            tmpBuffer.Remove(0, tmpBuffer.Length);
            if (dt == null || dt.Rows.Count == 0)
                return null;
            T_AttrBillPriceEntity[] priceValues = new T_AttrBillPriceEntity[dt.Rows.Count] ;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                priceValues[i] = new  T_AttrBillPriceEntity();
                priceValues[i].FillData(dt.Rows[i]);
            }
            dt.Dispose();
            dt = null;
            return DataZipper.GetInstance().Convert2Byte(priceValues);
        }
        #endregion

        #region 标段监理信息

        /// <summary>
        /// 外资监理单位信息
        /// </summary>
        /// <param name="setName"></param>
        /// <param name="sectNo">引用T_AttrBidSect的系统编号</param>
        /// <returns></returns>
        public T_SupervisingInfoEntity GetSupervisingSectInfo(string setName, string sectNo)
        {
             // Only the first supervising row of the section is returned.
             string[] conNames = new string[] { "SectID" };
            object[] conValues = new object[] { sectNo };
            DataEntityBase[] results = DataEntityManageMain.GetInstance().GetWhere(
                typeof(T_SupervisingInfoEntity), conNames, conValues,setName);
            if (results == null)
                return null ;
          return  results[0] as T_SupervisingInfoEntity;
        }

        /// <summary>
        /// 保存外资监理单位信息
        /// </summary>
        /// <param name="setName"></param>
        /// <param name="entity"></param>
        /// <returns></returns>
        public bool SaveSupervisingSectInfo(string setName,T_SupervisingInfoEntity entity)
        {
            // Deletes the existing row for entity.SectID and writes the entity in the same Update
            // call. A null entity throws at SectID.
            StringBuilder tmpBuffer = new StringBuilder();
            tmpBuffer .Append("delete from T_SupervisingInfo where SectID = ");
            tmpBuffer.Append(QuoteLiteral(entity.SectID));
            string[] sql = new string[]{tmpBuffer.ToString()};
            tmpBuffer.Remove(0, tmpBuffer.Length);
            DataEntityBase[] entitys = new DataEntityBase[1] { entity };
            return DataEntityManageMain.GetInstance().Update(entitys, sql, null, setName);
        }
        #endregion

        #region 工程计量管理和工程计价管理

        /// <summary>
        ///  获取本期计价中已计价的信息(信息不完整)
        /// </summary>
        /// <param name="setName"></param>
        /// <param name="sectNo"></param>
        /// <returns></returns>
        public byte[] GetCompedBillItemNo(string setName,string sectNo)
        {
            StringBuilder tmpBuffer = new StringBuilder();
            // {1} and {2} are inserted without quoting, so the CompConstants values must already
            // be valid SQL literals.
            string[] reals = new string[]{QuoteLiteral(sectNo),CompConstants.csMaxSessionCode,CompConstants.csReturnCompStatus};
            tmpBuffer.Append("select distinct BillItemNo,SessionCode from T_MidBookList ");
            tmpBuffer.Append("where SectNo = {0} and SessionCode < {1} and CompStatus <> {2} ");
            string realSql = string.Format(tmpBuffer.ToString(),reals);
            tmpBuffer.Remove(0,tmpBuffer.Length);
            DataTable dt =ClassDataFiller.GetInstance().GetDataTableBySql(
                setName, realSql);
            if (dt == null || dt.Rows.Count == 0)
                return null;
            Hashtable billInfos = new Hashtable();
            ArrayList results = new ArrayList();
            // Merges the sessions of each bill item with "、", keeping the first-seen order. For
            // example, rows (B1,03), (B1,05), (B2,04) give B1 "03、05" and B2 "04".
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow tmpRow = dt.Rows[i];
                string billItemNo = tmpRow["BillItemNo"].ToString();
                string sessionCode = tmpRow["SessionCode"].ToString();
                CompBillItemNoInfo tmpInfo;
                if (billInfos.Contains(billItemNo))
                {
                    tmpInfo = billInfos[billItemNo] as CompBillItemNoInfo;
                    tmpInfo.CompedSessionCode = tmpInfo.CompedSessionCode + "、" + sessionCode;
                }
                else
                {
                    tmpInfo = new CompBillItemNoInfo();
                    tmpInfo.BillItemNo = billItemNo;
                    tmpInfo.CompedSessionCode = sessionCode;
                    billInfos.Add(billItemNo,tmpInfo);
                    results.Add(tmpInfo);
                }
            }
            dt.Dispose();
            dt = null;
            if (results.Count == 0)
                return null;
            CompBillItemNoInfo[] resultValues = new CompBillItemNoInfo[results.Count];
            results.CopyTo(resultValues);
            results.Clear();
            return DataZipper.GetInstance().ConvertObj2Byte(resultValues);
        }
        #endregion

        #region 用户权限验证
        /// <summary>
        /// 验证用户对功能拥有的权限
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public bool UserHasPermissions(string sysSet,string userID,string funcID,string funcName)
        {
            StringBuilder tmpBuffer = new StringBuilder();
            // Only {1} is used here. When a name is given, the function's CnName must also contain
            // it; without a name, finding the ID is enough.
            string []reals = new string[]{QuoteSafe(userID),QuoteSafe(funcID),QuoteSafe(funcName)};
            tmpBuffer.Append("select FuncID,CnName from T_SysAppFunc where FuncID = '{1}' ");
            string sql = string.Format(tmpBuffer.ToString(),reals);
            tmpBuffer.Remove(0,tmpBuffer.Length);
            DataTable dt = ClassDataFiller.GetInstance().GetDataTableBySql(
                sysSet, sql);
            bool hasFuncID = false;
            if(dt!=null)
            {
                if (dt.Rows.Count > 0)
                    if (!SysTool.IsNullString(funcName))
                    {
                        string rName = dt.Rows[0]["CnName"] as string;
                        if (!SysTool.IsNullString(rName) && rName.IndexOf(funcName) >= 0)
                            hasFuncID = true;
                    }
                    else
                        hasFuncID = true;
                dt.Dispose();
                dt = null;
            }
            // Fallback for a known name: the first function whose CnName contains it supplies the
            // FuncID that is used from here on.
            if (!hasFuncID && !SysTool.IsNullString(funcName))
            {
                tmpBuffer.Append("select FuncID from T_SysAppFunc where CnName like '%{2}%'");
                sql = string.Format(tmpBuffer.ToString(), reals);
                tmpBuffer.Remove(0, tmpBuffer.Length);
                dt = ClassDataFiller.GetInstance().GetDataTableBySql(sysSet, sql);
                if (dt != null)
                {
                    if (dt.Rows.Count > 0)
                    {
                        reals[1] = QuoteSafe(dt.Rows[0]["FuncID"] as string);
                        hasFuncID = true;
                    }
                    dt.Dispose();
                    dt = null;
                }
            }
            bool result = false;
            if (hasFuncID)
            {
                // The user holds the right if any of the user's groups has a T_SysGrpPrms row for
                // the FuncID. The count column is read as int.
                tmpBuffer.Append("select count(*) as nCounter ");
                tmpBuffer.Append("from T_SysGrpPrms gp ");
                tmpBuffer.Append("left join T_SysUserGrp ug ");
                tmpBuffer.Append("on gp.GrpID = ug.GrpID ");
                tmpBuffer.Append("where ug.UserID = '{0}' and gp.FuncID = '{1}'");
                sql = string.Format(tmpBuffer.ToString(), reals);
                tmpBuffer.Remove(0, tmpBuffer.Length);
                dt = ClassDataFiller.GetInstance().GetDataTableBySql(
                  sysSet, sql);
                int nCount = 0;
                if (dt != null)
                {
                    if (dt.Rows.Count > 0)
                        nCount = (int)dt.Rows[0]["nCounter"];
                    dt.Dispose();
                    dt = null;
                }
                result = nCount > 0;
            }
            return result;
                }
        #endregion

        #region 获取用户待处理任务信息
        
        public byte[] GetWaitProcessTask(string sysSet,string setName,string userID)
        {
            // Each right is checked separately. The method returns null when the user holds none
            // of the five.
            bool approvedAccount = UserHasPermissions(sysSet, userID, csAccountApproved,csAccountApprovedName);

            bool declareComp = UserHasPermissions(sysSet, userID, csCompBillDeclare,null);
            bool auditComp = UserHasPermissions(sysSet, userID, csCompBillAudit,null);

            bool declareAlt = UserHasPermissions(sysSet, userID, csAltDeclare,null);
            bool auditAlt = UserHasPermissions(sysSet, userID, csAltAudit,null);

            if (!approvedAccount && !declareComp && !auditComp && !declareAlt && !auditAlt)
                return null;
            StringBuilder strSql = new StringBuilder();
            // Loads the user's sections with their code and name into sectInfo, so that each task
            // row below can be labelled. A user without sections gets null.
            strSql.Append("select distinct us.SectNo,s.SectCode,s.SectName ");
            strSql.Append("from T_SysUserSect us ");
            strSql.Append("left join T_AttrBidSect s ");
            strSql.Append("on us.SectNo = s.SectID ");
            strSql.Append("where UserID = '{0}' ");
            string[] reals = new string[1] { QuoteSafe(userID) };
            string sql = string.Format(strSql.ToString(),reals);
            strSql.Remove(0,strSql.Length);
           DataTable dt =  ClassDataFiller.GetInstance().GetDataTableBySql(sysSet, sql);
           string[] sectNos = null;
           string[] sectName;
           Hashtable sectInfo = new Hashtable();
           if(dt!=null && dt.Rows.Count > 0)
           {
               sectNos = new string[dt.Rows.Count];
               for (int i = 0; i < dt.Rows.Count; i++)
               {
                   sectNos[i] = dt.Rows[i]["SectNo"].ToString();
                   sectName = new string[2];
                   sectName[0] = dt.Rows[i]["SectCode"] as string;
                   sectName[1] = dt.Rows[i]["SectName"] as string;
                   sectInfo.Add(sectNos[i],sectName);
               }
            }
            if (dt != null)
            {
                 dt.Dispose();
                 dt = null;
            }
            
         // 构造查询条件
          if(sectNos == null)
            return null;
            // Builds a shared section filter such as " SectNo in('S1','S2')", reused by every task
            // query.
            strSql.Append(" SectNo in(");
            for (int i = 0; i < sectNos.Length;i++)
            {
                strSql.Append(QuoteLiteral(sectNos[i]));
                strSql.Append(",");
            }
            strSql.Remove(strSql.Length - 1, 1);
            strSql.Append(")");
            string sectBaseSql = strSql.ToString();
            strSql.Remove(0,strSql.Length);
            object[] dts = null;
            ArrayList results = new ArrayList();
            if (approvedAccount)
            {
                // Ledger-approval tasks are bills with ReadStatus 7 or 9, inserted as unquoted
                // numbers. ApprovedAccountBill later sets such bills to 1.
                reals = new string[2]{"7","9"};
                strSql.Append("select SectNo,count(*) as TaskNum from T_AttrBill ");
                strSql.Append("where ");
                strSql.Append(sectBaseSql);
                strSql.Append(" and ReadStatus in({0},{1}) ");
                strSql.Append("group by SectNo");
                sql = string.Format(strSql.ToString(),reals);
                strSql.Remove(0,strSql.Length);
                dts = ClassDataFiller.GetInstance().GetDataBySql(setName,
           typeof(PayTaskInfo), sql);
                if (dts != null)
                {
                    PayTaskInfo ptask ;
                    for (int i = 0; i < dts.Length; i++)
                    {
                        ptask = dts[i] as PayTaskInfo;
                        ptask.PayTask = PayTask.AccountApproved;
                        if (sectInfo.Contains(ptask.SectNo))
                        {
                            sectName = sectInfo[ptask.SectNo] as string[];
                            ptask.SectCode = sectName[0];
                            ptask.SectName = sectName[1];
                        }
                        results.Add(ptask);
               
                    }
                }
            }
            if (declareComp)
            {
                // Declaration tasks are mid-book rows in the not-computed or returned state with a
                // session below csMaxSessionCode, counted per section and session.
                reals = new string[3]{ CompConstants.csNoCompStatus, CompConstants.csReturnCompStatus, CompConstants.csMaxSessionCode };
                strSql.Append("select SectNo,SessionCode,count(*) as TaskNum from T_MidBookList ");
                strSql.Append("where ");
                strSql.Append(sectBaseSql);
                strSql.Append(" and CompStatus in({0},{1}) ");
                strSql.Append(" and SessionCode < {2} ");
                strSql.Append("group by SectNo,SessionCode ");
                sql = string.Format(strSql.ToString(), reals);
                strSql.Remove(0, strSql.Length);
                dts = ClassDataFiller.GetInstance().GetDataBySql(
                    setName,
               typeof(PayTaskInfo), sql);
                if (dts != null)
                {
                    PayTaskInfo ptask;
                    for (int i = 0; i < dts.Length; i++)
                    {
                        ptask = dts[i] as PayTaskInfo;
                        ptask.PayTask = PayTask.CompBillDeclare;
                        if (sectInfo.Contains(ptask.SectNo))
                        {
                            sectName = sectInfo[ptask.SectNo] as string[];
                            ptask.SectCode = sectName[0];
                            ptask.SectName = sectName[1];
                        }
                        results.Add(ptask);
       
                    }
                }
            }
            // The user's groups are needed for both audit queries. If this query fails, the method
            // returns null and drops the tasks gathered so far.
            strSql.Append("select distinct GrpID from T_SysUserGrp ");
            strSql.Append("where UserID = ");
            strSql.Append("'");
            strSql.Append(QuoteSafe(userID));
            strSql.Append("'");
            dt = ClassDataFiller.GetInstance().GetDataTableBySql(sysSet ,strSql.ToString());
            strSql.Remove(0, strSql.Length);
            if (dt == null)
                return null;
            string[] grpIDs = new string[dt.Rows.Count];
            for (int i = 0; i < dt.Rows.Count; i++)
                grpIDs[i] = dt.Rows[i]["GrpID"].ToString();
             dt.Dispose();
            dt = null;
           if(auditComp)
            {
                // A mid-book row awaits this user when its AuditStatus is a group ID followed by
                // "0". For example, group G1 matches 'G10'.
                strSql.Append(" AuditStatus in(");
                for (int i = 0; i < grpIDs.Length; i++)
                {
                    strSql.Append("'");
                    strSql.Append(grpIDs[i]);
                    strSql.Append("0");
                    strSql.Append("'");
                    strSql.Append(",");
                }
                strSql.Remove(strSql.Length - 1, 1);
                strSql.Append(")");
                string compAudit = strSql.ToString();
                strSql.Remove(0, strSql.Length);
                 reals = new string[2] { CompConstants.csNoCompStatus, CompConstants.csReturnCompStatus };
                strSql.Append("select SectNo,SessionCode,count(*) as TaskNum from T_MidBookList ");
                strSql.Append("where ");
                strSql.Append(sectBaseSql);
                strSql.Append(" and ");
                strSql.Append(compAudit);
                strSql.Append(" group by SectNo,SessionCode ");
                sql = string.Format(strSql.ToString(), reals);
                strSql.Remove(0, strSql.Length);
                dts = ClassDataFiller.GetInstance().GetDataBySql(
                    setName,
               typeof(PayTaskInfo), sql);
                if (dts != null)
                {
                    PayTaskInfo ptask;
                    for (int i = 0; i < dts.Length; i++)
                    {
                        ptask = dts[i] as PayTaskInfo;
                        ptask.PayTask = PayTask.CompBillAudit;
                        if (sectInfo.Contains(ptask.SectNo))
                        {
                            sectName = sectInfo[ptask.SectNo] as string[];
                            ptask.SectCode = sectName[0];
                            ptask.SectName = sectName[1];
                        }
                        results.Add(ptask);
                  
                    }

                }
            }

            if (declareAlt)
            {
                // Alteration declaration tasks are the section's T_Alt rows in csNoAltStatus.
                reals = new string[1] { AltConst.csNoAltStatus };
                strSql.Append("select SectNo,count(*) as TaskNum from T_Alt ");
                strSql.Append("where ");
                strSql.Append(sectBaseSql);
                strSql.Append(" and AltStatus in({0}) ");
                strSql.Append("group by SectNo ");
                sql = string.Format(strSql.ToString(), reals);
                strSql.Remove(0,strSql.Length);
                dts = ClassDataFiller.GetInstance().GetDataBySql(
                    setName, 
               typeof(PayTaskInfo), sql);
                if (dts != null)
                {
                    PayTaskInfo ptask;
                    for (int i = 0; i < dts.Length; i++)
                    {
                        ptask = dts[i] as PayTaskInfo;
                        ptask.PayTask = PayTask.AltDeclare;
                        if (sectInfo.Contains(ptask.SectNo))
                        {
                            sectName = sectInfo[ptask.SectNo] as string[];
                            ptask.SectCode = sectName[0];
                            ptask.SectName = sectName[1];
                        }
                        results.Add(ptask);
                          
                    }

                }
            }

            if (auditAlt)
            {
                // For alterations, the expected AuditStatus is a group ID followed by "@0". For
                // example, group G1 matches 'G1@0'.
                strSql.Append(" AuditStatus in(");
                for (int i = 0; i < grpIDs.Length; i++)
                {
                    strSql.Append("'");
                    strSql.Append(grpIDs[i]);
                    strSql.Append("@");
                    strSql.Append("0");
                    strSql.Append("'");
                    strSql.Append(",");
                }
                strSql.Remove(strSql.Length - 1, 1);
                strSql.Append(")");
                string altAudit = strSql.ToString();
                strSql.Remove(0, strSql.Length);
                strSql.Append("select SectNo,count(*) as TaskNum from T_Alt ");
                strSql.Append("where ");
                strSql.Append(sectBaseSql);
                strSql.Append(" and ");
                strSql.Append(altAudit);
                strSql.Append(" group by SectNo ");
                sql = string.Format(strSql.ToString(), reals);
                strSql.Remove(0, strSql.Length);
                dts = ClassDataFiller.GetInstance().GetDataBySql(
                    setName,
               typeof(PayTaskInfo), sql);
                if (dts != null)
                {
                    PayTaskInfo ptask;
                    for (int i = 0; i < dts.Length; i++)
                    {
                        ptask = dts[i] as PayTaskInfo;
                        ptask.PayTask = PayTask.AltAudit;
                        if (sectInfo.Contains(ptask.SectNo))
                        {
                            sectName = sectInfo[ptask.SectNo] as string[];
                            ptask.SectCode = sectName[0];
                            ptask.SectName = sectName[1];
                        }
                        results.Add(ptask);
                        
                    }
                }

            }
            // Returns null when no branch produced a task; otherwise the PayTaskInfo objects are
            // packed in branch order.
            if (results.Count == 0)
                return null;
            dts = new object[results.Count];
            results.CopyTo(dts);
            results.Clear();
            return DataZipper.GetInstance().ConvertObj2Byte(dts);
        }
        #endregion

        #region 统计历次支付
        public byte[] StatSectSessionCompInfo(string setName)
        {
            StringBuilder strSql = new StringBuilder();
            // Counts mid-book rows per section, session and status across all sections.
            strSql.Append("select SectNo,SessionCode,CompStatus,count(*) as Counter ");
            strSql.Append("from T_MidBookList ");
            strSql.Append("group by SectNo,SessionCode,CompStatus");
            object[] dataValues = ClassDataFiller.GetInstance().GetDataBySql(setName,
                typeof(SectSessionCompInfo), strSql.ToString());
            if (dataValues == null)
                return null;
            SectSessionCompInfo current;
            for (int i = 0; i < dataValues.Length; i++)
            {
                current = dataValues[i] as SectSessionCompInfo;
                // Gives each status a display label; a status that matches none of the four
                // constants is labelled 未知.
                if (current.CompStatus == CompConstants.csDeclareStatus)
                    current.CompStatusName = "待申报";
                else if (current.CompStatus == CompConstants.csReturnCompStatus)
                    current.CompStatusName = "退回";
                else if (current.CompStatus == CompConstants.csCompFinishedStatus)
                    current.CompStatusName = "审核完成";
                else if (current.CompStatus == CompConstants.csCompAuditStatus)
                    current.CompStatusName = "待审核";
                else
                    current.CompStatusName = "未知";
            }
             return DataZipper.GetInstance().ConvertObj2Byte(dataValues);
        }

        #endregion
        #region 成本材料数据保存
        /// <summary>
        /// 获取标准材料信息
        /// </summary>
        /// <param name="setName"></param>
        /// <returns></returns>
        public byte[] GetPartTempEntity(string setName)
        {
            // Packs every T_PartTemp row; null when there are none.
            DataEntityBase[] entitys = DataEntityManageMain.GetInstance().GetAll(
                typeof(T_PartTempEntity), setName);
            if (entitys == null)
                return null;
            return DataZipper.GetInstance().Convert2Byte(entitys);
        }

        /// <summary>
        /// 保存标准材料信息
        /// </summary>
        /// <param name="setName"></param>
        /// <param name="entitys"></param>
        /// <param name="deletePartDatas"></param>
        /// <returns></returns>
        public bool SavePartTempEntity(string setName, DataEntityBase[] entitys, 
            string[] deletePartDatas)
        {
            // One delete per PartTempNo, then the changed entities, in one Update call.
            StringBuilder strSql = new StringBuilder();
            ArrayList sqlList = new ArrayList();
            if (deletePartDatas != null)
            {
                for (int i = 0; i < deletePartDatas.Length; i++)
                {
                    strSql.Append("delete from T_PartTemp where PartTempNo = ");
                    strSql.Append(QuoteLiteral(deletePartDatas[i]));
                    sqlList.Add(strSql.ToString());
                    strSql.Remove(0, strSql.Length);
                }
            }

            string[] tmp = null;
            if (sqlList.Count > 0)
            {
                tmp = new string[sqlList.Count];
                sqlList.CopyTo(tmp);
            }

            return DataEntityManageMain.GetInstance().Update(entitys, tmp, null, setName);
        }

        /// <summary>
        /// 指定标段或工程量清单是否已经计价
        /// </summary>
        /// <param name="setName"></param>
        /// <param name="sectNo"></param>
        /// <param name="billItemNos"></param>
        /// <returns></returns>
        public bool IsComp(string setName, string sectNo,string[] billItemNos)
        {
            // Counts the section's mid-book rows for the given bill items. A null billItemNos
            // array throws at its Length.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select count(*) from T_MidBookList where SectNo = ");
            strSql.Append(QuoteLiteral(sectNo));
            strSql.Append(" and ");
            strSql.Append("BillItemNo in(");
            for (int i = 0; i < billItemNos.Length; i++)
            {
                strSql.Append(QuoteLiteral(billItemNos[i]));
                strSql.Append(",");
            }
            strSql.Remove(strSql.Length - 1, 1);
            strSql.Append(")");
            DataTable dt =
                ClassDataFiller.GetInstance().GetDataTableBySql(setName, strSql.ToString());
            // A failed or empty count query answers true, so the items are treated as already
            // computed.
            if (dt == null || dt.Rows.Count == 0)
                return true;
            int iCount =(int) dt.Rows[0][0];
            dt.Dispose();
            dt = null;
            return iCount > 0;
        }

        /// <summary>
        /// 将子目和指定目替换为新的子目
        /// </summary>
        /// <param name="setName"></param>
        /// <param name="billItemNos"></param>
        /// <param name="listNo"></param>
        /// <returns></returns>
        public bool ReplaceBill(string setName, string[] billItemNos, 
            string listNo)
        {
            // For each bill item, points both its alteration rows and its T_AttrBill row to the
            // new ListNo. The statements are sent without entities in one Update call.
            StringBuilder tmpBuffer = new StringBuilder();
            ArrayList sqlList = new ArrayList();
            for (int i = 0; i < billItemNos.Length; i++)
            {
                tmpBuffer.Append("update T_AltList set ListNo = ");
                tmpBuffer.Append(QuoteLiteral(listNo));
                tmpBuffer.Append(" where BillItemNo = ");
                tmpBuffer.Append("'");
                tmpBuffer.Append(QuoteSafe(billItemNos[i]));
                tmpBuffer.Append("'");
                sqlList.Add(tmpBuffer.ToString());
                tmpBuffer.Remove(0, tmpBuffer.Length);

                tmpBuffer.Append("update T_AttrBill set ListNo = ");
                tmpBuffer.Append(QuoteLiteral(listNo));
                tmpBuffer.Append(" where BillItemNo = ");
                tmpBuffer.Append("'");
                tmpBuffer.Append(QuoteSafe(billItemNos[i]));
                tmpBuffer.Append("'");
                sqlList.Add(tmpBuffer.ToString());
                tmpBuffer.Remove(0, tmpBuffer.Length);
            }
            string[] sql = new string[sqlList.Count];
            sqlList.CopyTo(sql);
            return DataEntityManageMain.GetInstance().Update(null, sql, null, setName);
        }
        #endregion

        /// <summary>
        /// 获取可能使用的级联项目列表
        /// </summary>
        /// <param name="setName"></param>
        /// <returns></returns>
        public T_AccountSetEntity GetUsedProject(string setName)
        {
            // Only the first T_AccountSet row is returned.
            DataEntityBase[] results = DataEntityManageMain.GetInstance().GetAll(typeof(T_AccountSetEntity), setName);
            if (results == null)
                return null;
            return results[0] as T_AccountSetEntity;
        }
        #region  CAD数据下载
        public byte[] DownloadCADWrapFile(int wrapVer)
        {
            // The path is <exe folder>\CADVer, then 04-06 or 07-09, then the file name. For
            // example, wrapVer 1 gives <exe folder>\CADVer\07-09\Interop.AutoCAD.dll.
            string sFile = Path.GetDirectoryName(Application.ExecutablePath) + "\\CADVer";
            if (wrapVer == 0)
                sFile = sFile + this.wrapVer0Path;
            else
                sFile = sFile + this.wrapVer1Path;
            sFile = sFile + this.wrapFile;
            // A missing file gives null, without raising an exception.
            if (!File.Exists(sFile))
                return null;
            FileStream iFile = null;
            byte[] buf = null;
            try
            {
                // The buffer is sized to the whole file and filled with a single Read. Any
                // exception is handled and gives null, and the finally block closes the stream.
                iFile = new FileStream(sFile, FileMode.Open, FileAccess.Read);
                buf = new byte[iFile.Length];
                iFile.Read(buf, 0, buf.Length);

            }
            catch (Exception ex)
            {
                HandleException(ex, false);
                return null;
            }
            finally
            {
                if (iFile != null)
                {
                    iFile.Close();
                    iFile = null;
                }
            }
            return buf;
        }
        #endregion

        #region 清单项目变更的工程量
        /// <summary>
        /// 获取变更差异值
        /// </summary>
        /// <param name="setName"></param>
        /// <param name="billItemNo"></param>
        /// <returns></returns>
        public RelativeOrginBill GetRelativeOrginBill(string setName, string billItemNo)
        {
             string[] reals;
            StringBuilder strSql = new StringBuilder();
            // Looks in three places in turn. First comes the live T_AttrBill row while its
            // ReadStatus is 1 or null.
            reals = new string[4] { QuoteLiteral(billItemNo), "1", "9", "7" };
            strSql.Append("select BillItemNo,OrginQuantity,BargainQuantity,AdditionalQuantity ");
            strSql.Append("from T_AttrBill where BillItemNo = {0} ");
            strSql.Append(" and ");
            strSql.Append("(");
            strSql.Append("ReadStatus = {1} ");
            strSql.Append(" or ");
            strSql.Append("ReadStatus is null ");
            strSql.Append(")");
            string sql = string.Format(strSql.ToString(), reals);
            strSql.Remove(0, strSql.Length);
            object[] result =
                ClassDataFiller.GetInstance().GetDataBySql(
                setName, typeof(RelativeOrginBill), sql);
            if (result != null)
                return result[0] as RelativeOrginBill;

            // Next comes the T_EditBillInfo snapshot with the latest ApprovedDate, as written by
            // ApprovedAccountBill; Top 1 picks a single EditID when two snapshots share that time.
            strSql.Append("select BillItemNo,OrginQuantity,BargainQuantity,AdditionalQuantity ");
            strSql.Append("from T_EditBillInfo where BillItemNo = {0} and EditID = ");
            strSql.Append("(");
            strSql.Append("select Top 1 EditID  from T_EditBillInfo where BillItemNo = {0} and ApprovedDate = ");
            strSql.Append("(");
            strSql.Append("select Max(ApprovedDate) from T_EditBillInfo where BillItemNo = {0} ");
            strSql.Append(")");
            strSql.Append(")");
            sql = string.Format(strSql.ToString(), reals);
            strSql.Remove(0, strSql.Length);
             result =
                ClassDataFiller.GetInstance().GetDataBySql(
                setName, typeof(RelativeOrginBill), sql);
            if (result != null)
                return result[0] as RelativeOrginBill;

            // Last comes the backup that SavePartDatas wrote to T_OrginBillInfo on the first
            // change. If none of the three has a row, the method returns null.
            strSql.Append("select BillItemNo,OrginQuantity,BargainQuantity,AdditionalQuantity ");
            strSql.Append("from T_OrginBillInfo where BillItemNo = {0} ");
            sql = string.Format(strSql.ToString(), reals);
            strSql.Remove(0, strSql.Length);
            result =ClassDataFiller.GetInstance().GetDataBySql(
                setName, typeof(RelativeOrginBill), sql);
            if (result != null)
                return result[0] as RelativeOrginBill;
            return null;
        }

        /// <summary>
        /// 批准中间表
        /// </summary>
        /// <param name="setName"></param>
        /// <param name="billItemNos">需要批准的清单序列号</param>
        /// <returns></returns>
        public bool ApprovedAccountBill(string sysSetName, string setName, string sectNo,
            string sessionCode,string[] billItemNos,string regName,string userName,string userID)
        {
            // Loads the chosen bills' current values and ReadStatus so that they can be
            // snapshotted.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select BillItemNo,ListNo,MonitPicket,PartName,");
            strSql.Append("OrginQuantity,BargainQuantity,AdditionalQuantity,");
            strSql.Append("Remarks,ReadStatus from T_AttrBill where BillItemNo in(");
            for (int i = 0; i < billItemNos.Length; i++)
            {
                strSql.Append(QuoteLiteral(billItemNos[i]));
                strSql.Append(",");
            }
            strSql.Remove(strSql.Length - 1, 1);
            strSql.Append(")");
            DataTable dt = ClassDataFiller.GetInstance().GetDataTableBySql(setName,strSql.ToString());
            strSql.Remove(0, strSql.Length);
            if (dt == null || dt.Rows.Count == 0)
                return false;
            string readStatus = null;
            DataRow tmpRow;
            T_EditBillInfoEntity tmpInfo;
            // One approval time, in yyyy-MM-dd HH:mm form, is shared by every snapshot of this
            // call.
            string approvedDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
            ArrayList entitys = new ArrayList();
            ArrayList clearSql = new ArrayList();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                tmpRow = dt.Rows[i];
                // Rows with a null ReadStatus or status "1" are skipped; only the other statuses
                // are snapshotted.
                if (SysTool.IsNull(tmpRow["ReadStatus"]))
                {
                    continue;
                }
                readStatus = tmpRow["ReadStatus"].ToString();
                if (readStatus == "1")
                {
                    continue;
                }
                tmpInfo = new T_EditBillInfoEntity() ;
                tmpInfo.BillItemNo = tmpRow["BillItemNo"].ToString();
                tmpInfo.ListNo = tmpRow["ListNo"].ToString() ;
                tmpInfo.SectNo = sectNo;
                tmpInfo.SessionCode = sessionCode;
                tmpInfo.MonitPicket = tmpRow["MonitPicket"] as string;
                tmpInfo.PartName = tmpRow["PartName"] as string;
                tmpInfo.Remarks = tmpRow["Remarks"] as string;
                tmpInfo.ReadStatus = readStatus;
                // The quantities are stored as text and stay unset when the column is null.
                if (!SysTool.IsNull(tmpRow["OrginQuantity"]))
                    tmpInfo.OrginQuantity = tmpRow["OrginQuantity"].ToString();
                if (!SysTool.IsNull(tmpRow["BargainQuantity"]))
                    tmpInfo.BargainQuantity = tmpRow["BargainQuantity"].ToString();
                if (!SysTool.IsNull(tmpRow["AdditionalQuantity"]))
                    tmpInfo.AdditionalQuantity = tmpRow["AdditionalQuantity"].ToString();

                tmpInfo.ApprovedDate = approvedDate;
                tmpInfo.ApprovedRegName = regName;
                tmpInfo.ApprovedUserName = userName;
                tmpInfo.ApprovedUserID = userID;
                tmpInfo.EditMode = EditMode.Created;
                entitys.Add(tmpInfo);
                // For status "9", an earlier snapshot of the same bill in the same session is
                // deleted, so each session keeps one snapshot per bill.
                if (readStatus == "9")
                {
                    strSql.Append("delete from T_EditBillInfo where BillItemNo = ");
                    strSql.Append(QuoteLiteral(tmpInfo.BillItemNo));
                    strSql.Append(" and ");
                    strSql.Append("SessionCode = ");
                    strSql.Append(QuoteLiteral(sessionCode));
                    clearSql.Add(strSql.ToString());
                    strSql.Remove(0, strSql.Length);
                }
            }
            dt.Dispose();
            dt = null;
            // With nothing to approve, the method succeeds without writing.
            if (entitys.Count == 0)
                return true;
            // One EditID is drawn per snapshot, and the same loop also builds the ReadStatus = 1
            // update for those bills.
            int[] nos = GetMaxEditBillNo(setName, sysSetName, entitys.Count);

            strSql.Append("update T_AttrBill set ReadStatus = ");
            strSql.Append("1");
            strSql.Append(" where BillItemNo in(");
            for (int i = 0; i < entitys.Count; i++)
            {
                tmpInfo = entitys[i] as T_EditBillInfoEntity ;
                tmpInfo.EditID = nos[i].ToString() ;
                strSql.Append(QuoteLiteral(tmpInfo.BillItemNo));
                strSql.Append(",");
            }
            strSql.Remove(strSql.Length - 1, 1);
            strSql.Append(")");
            clearSql.Add(strSql.ToString());
            strSql.Remove(0,strSql.Length);
            string[] sql = new string[clearSql.Count];
            clearSql.CopyTo(sql);
            DataEntityBase[] ents = new DataEntityBase[entitys.Count] ;
            entitys.CopyTo(ents);
            entitys.Clear(); 
            // The snapshots, the session deletes and the status update go to one Update call.
            return DataEntityManageMain.GetInstance().Update(ents, sql, null, setName);
        }

        /// <summary>
        /// 获取已经申报的清单项目清单
        /// </summary>
        /// <param name="setName"></param>
        /// <param name="sectNo"></param>
        /// <returns></returns>
        public string[] GetHasEditBillInfo(string setName,string sectNo,string readStatus)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select distinct BillItemNo ");
            strSql.Append("from T_EditBillInfo ");
            // readStatus is quoted here with QuoteLiteral, so it is compared as text.
            strSql.Append("where SectNo = {0} and ReadStatus = {1} ");
            string []reals = new string[]{QuoteLiteral(sectNo),QuoteLiteral(readStatus)};
            string sql = string.Format(strSql.ToString(),reals);
            DataTable dt = ClassDataFiller.GetInstance().GetDataTableBySql(
                 setName,sql);
            if (dt == null || dt.Rows.Count == 0)
                return null;
            string[] billItemNos = new string[dt.Rows.Count];
            for (int i = 0; i < billItemNos.Length; i++)
                billItemNos[i] = dt.Rows[i]["BillItemNo"].ToString();
            return billItemNos;
        }

        /// <summary>
        /// 获取已批准的清单项目变更清单
        /// </summary>
        /// <param name="setName"></param>
        /// <param name="billItemNo"></param>
        /// <returns></returns>
        public byte[] GetEditBillInfo(string setName, string billItemNo)
        {
             StringBuilder strSql = new StringBuilder();
             // Returns the bill's snapshots ordered by session and then approval time, packed with
             // Convert2Byte.
             strSql.Append(MakeSelectSql(typeof(T_EditBillInfoEntity)));
             strSql.Append(" where BillItemNo = {0} ");
             strSql.Append("order by SessionCode,ApprovedDate ");
            string[] reals = new string[] { QuoteLiteral(billItemNo) };
            string sql = string.Format(strSql.ToString(), reals);
            DataTable dt = ClassDataFiller.GetInstance().GetDataTableBySql(
                 setName, sql);
            if (dt == null || dt.Rows.Count == 0)
                return null;
            T_EditBillInfoEntity[] editBills =
                new T_EditBillInfoEntity[dt.Rows.Count];
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                editBills[i] = new T_EditBillInfoEntity();
                editBills[i].FillData(dt.Rows[i]);
            }
            dt.Dispose();
            dt = null;
            return DataZipper.GetInstance().Convert2Byte(editBills);
        }

        /// <summary>
        /// 获取原始清单
        /// </summary>
        /// <param name="setName"></param>
        /// <param name="billItemNo"></param>
        /// <returns></returns>
        public T_OrginBillInfoEntity GetOrginBill(string setName, string billItemNo)
        {
            // Returns the first backup row for the bill item, or null.
            string[] conNames = new string[] { "BillItemNo" };
            object[] conValues = new object[] { billItemNo };
            DataEntityBase[] results = DataEntityManageMain.GetInstance().GetWhere(
                typeof(T_OrginBillInfoEntity), conNames, conValues,setName);
            if (results == null)
                return null;
            return results[0] as T_OrginBillInfoEntity; 
        }

        /// <summary>
        /// 获取台帐清单工程量
        /// </summary>
        /// <param name="setName"></param>
        /// <param name="billItemNo"></param>
        /// <returns></returns>
        public T_AttrBillEntity GetAttrBill(string setName,string billItemNo)
        {
            // Returns the first T_AttrBill row for the bill item, or null.
            string[] conNames = new string[] { "BillItemNo" };
            object[] conValues = new object[] { billItemNo };
            DataEntityBase[] results = DataEntityManageMain.GetInstance().GetWhere(
                typeof(T_AttrBillEntity), conNames, conValues,setName);
            if (results == null)
                return null;
            return results[0] as T_AttrBillEntity;
        }
        #endregion
    }

}
