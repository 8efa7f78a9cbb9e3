/*
 * xUnit tests of the metering side of the manager: current and earlier metering, counts per
 * session status, approval of ledger quantity changes, permission checks, a user's pending tasks,
 * and the password guard on data initialisation. Each test seeds tables with Exec in its own
 * section range, from 1301 to 1351, then checks the manager's answers or raw rows read through
 * Scalar.
 */
using System;
using System.Linq;
using Obvotra.RoadPay.Entitys.AttributeEntitys;
using Obvotra.RoadPay.Service.AttributesService;
using Xunit;

namespace AttributesService.Tests
{
    public class MeteringTests : TestBase
    {
        [Fact]
        public void CurrentAndEarlierMetering()
        {
            // In section 1301, sessions 1 and 2 carry B1301 with change A1 at status 3. Session 3
            // carries B1301 with no change ('-1') at status 2, and session 999 carries B1302 at
            // status 0. Section 1302 must not leak in.
            Exec("insert into T_MidBookList (SectNo,SessionCode,BillItemNo,AltMainNo,CompStatus) values " +
                "(1301,1,'B1301','A1',3),(1301,2,'B1301','A1',3),(1301,3,'B1301','-1',2),(1301,999,'B1302','-1',0),(1302,1,'B1309','A9',3)");
            Assert.Equal(new[] { "B1301", "B1302" }, manager.GetNowCompBillItemNo(Set, "1301").OrderBy(b => b));
            Assert.Equal(new[] { "-1", "A1" }, manager.GetNowCompAltMainNo(Set, "1301").OrderBy(a => a));
            // Only B1301 counts as metered earlier, with its status-3 sessions 1 and 2 joined by
            // '、'. B1302 has no status-3 row.
            CompBillItemNoInfo comped = (CompBillItemNoInfo)Assert.Single(Unpack(manager.GetCompedBillItemNo(Set, "1301")));
            Assert.Equal("B1301", comped.BillItemNo);
            Assert.Equal(new[] { "1", "2" }, comped.CompedSessionCode.Split('、').OrderBy(s => s));
        }

        [Fact]
        public void SessionStatisticsNameEachStatus()
        {
            Exec("insert into T_MidBookList (SectNo,SessionCode,CompStatus) values (1311,1,0),(1311,1,0),(1311,1,1),(1311,1,2),(1311,1,3),(1311,1,7)");
            string[] stats = Unpack(manager.StatSectSessionCompInfo(Set)).Cast<SectSessionCompInfo>().Where(i => i.SectNo == "1311")
                .OrderBy(i => i.CompStatus).Select(i => i.CompStatus + i.CompStatusName + i.Counter).ToArray();
            // Statuses 0 to 3 have their own names, and 7 gets the fallback name. Each counter is
            // a row count, two rows for status 0.
            Assert.Equal(new[] { "0待申报2", "1待审核1", "2退回1", "3审核完成1", "7未知1" }, stats);
        }

        [Fact]
        public void ApprovingQuantityChangesAndReadingThemBack()
        {
            // B1321 and B1322 await approval at ReadStatus 7 and 9, B1323 is at 1, and B1324 has
            // none. B1322 already has change rows for sessions 4 and 3 and a backup of 1.
            Exec("insert into T_AttrBill (BillItemNo,SectNo,ListNo,OrginQuantity,ReadStatus) values " +
                "('B1321',1321,'L',5,7),('B1322',1321,'L',6,9),('B1323',1321,'L',7,1),('B1324',1321,'L',8,null)",
                "insert into T_EditBillInfo (EditID,BillItemNo,SectNo,SessionCode,ReadStatus) values ('E1321','B1322',1321,4,9),('E1322','B1322',1321,3,9)",
                "insert into T_OrginBillInfo (BillItemNo,SectNo,OrginQuantity) values ('B1322',1321,1)");
            string[] bills = { "B1321", "B1322", "B1323", "B1324" };
            Assert.True(manager.ApprovedAccountBill(Sys, Set, "1321", "4", bills, "reg", "Ann", "u1"));
            // Approving session 4 moves each present status to 1, and B1324's null stays empty.
            Assert.Equal("1,1,1,", Scalar("select string_agg(coalesce(ReadStatus::text,''), ',' order by BillItemNo) from T_AttrBill where SectNo = 1321"));
            // Each bill at 7 or 9 gets a change row approved by Ann, holding its quantity and
            // status from before approval. E1322 of session 3 is untouched.
            Assert.Equal("B1321:5.0000:7,B1322:6.0000:9,B1322:null:9", Scalar("select string_agg(BillItemNo || ':' || coalesce(OrginQuantity::text,'null') || ':' || ReadStatus, ',' " +
                "order by BillItemNo, OrginQuantity) from T_EditBillInfo where SectNo = 1321 and (ApprovedUserName = 'Ann' or EditID = 'E1322')"));
            // E1321, B1322's earlier session-4 row, is removed in favour of the new one.
            Assert.Equal("0", Scalar("select count(*) from T_EditBillInfo where EditID = 'E1321'"));
            Assert.True(manager.ApprovedAccountBill(Sys, Set, "1321", "5", bills, "reg", "Ann", "u1"));
            Assert.Equal(new[] { "B1321" }, manager.GetHasEditBillInfo(Set, "1321", "7"));
            // The session-5 approval added no row for B1322, which is already at 1.
            Assert.Equal(new[] { "3", "4" }, Unpack(manager.GetEditBillInfo(Set, "B1322")).Cast<T_EditBillInfoEntity>().Select(e => e.SessionCode));
            // The backup of 1 is left as it was.
            Assert.Equal("1.0000", manager.GetOrginBill(Set, "B1322").OrginQuantity);

            // the latest approved change of a bill awaiting approval; else its backup
            Exec("update T_AttrBill set ReadStatus = 7, OrginQuantity = 60 where BillItemNo = 'B1322'");
            // B1322 is now at 7 with 60 in the ledger, yet the answer is 6 from its session-4
            // change row, not 60 or the backup 1.
            Assert.Equal("6.0000", manager.GetRelativeOrginBill(Set, "B1322").OrginQuantity);
            Assert.Equal("5.0000", manager.GetRelativeOrginBill(Set, "B1321").OrginQuantity);
            Exec("delete from T_EditBillInfo where BillItemNo = 'B1322'");
            Assert.Equal("1.0000", manager.GetRelativeOrginBill(Set, "B1322").OrginQuantity);
        }

        [Fact]
        public void PermissionsByFunctionIdOrName()
        {
            Exec("insert into T_SysAppFunc values ('F1331','工程计量申报'),('F1332','变更审核')",
                "insert into T_SysUserGrp values ('u1331','G1331')", "insert into T_SysGrpPrms values ('G1331','F1331')");
            Assert.True(manager.UserHasPermissions(Sys, "u1331", "F1331", null));
            // F1339 is unknown, but '计量申报' is part of F1331's name, which the user's group holds.
            Assert.True(manager.UserHasPermissions(Sys, "u1331", "F1339", "计量申报"));
            Assert.False(manager.UserHasPermissions(Sys, "u1331", "F1332", null));
            // F1332 was never granted, and u1339 is in no group.
            Assert.False(manager.UserHasPermissions(Sys, "u1339", "F1331", null));
        }

        [Fact]
        public void PendingTasksOfTheUsersSections()
        {
            // The group gets every function starting with '05'. The section has bills at 7, 9 and
            // 1, metering rows in sessions 2 and 999, and two change records.
            Exec("insert into T_SysAppFunc values ('050709','工程台帐核定'),('05080101','D'),('05080201','A'),('051101','D'),('051102','A')",
                "insert into T_SysUserGrp values ('u1341','G1341')",
                "insert into T_SysGrpPrms select 'G1341', FuncID from T_SysAppFunc where FuncID like '05%'",
                "insert into T_AttrBidSect (SectID,SectCode,SectName) values (1341,'K1','Sect K')", "insert into T_SysUserSect values ('u1341',1341)",
                "insert into T_AttrBill (BillItemNo,SectNo,ReadStatus) values ('B1341',1341,7),('B1342',1341,9),('B1343',1341,1)",
                "insert into T_MidBookList (SectNo,SessionCode,CompStatus,AuditStatus) values (1341,2,0,null),(1341,2,1,'G13410'),(1341,999,0,null)",
                "insert into T_Alt (AltMainNo,SectNo,AuditStatus,AltStatus) values ('A1341',1341,null,0),('A1342',1341,'G1341@0',1)");
            PayTaskInfo[] tasks = Unpack(manager.GetWaitProcessTask(Sys, Set, "u1341")).Cast<PayTaskInfo>().ToArray();
            // Two bills to approve, one session-2 declaration with the 999 row not counted, one
            // metering audit, one change declaration and one change audit.
            Assert.Equal(new[] { "AccountApproved2", "CompBillDeclare1", "CompBillAudit1", "AltDeclare1", "AltAudit1" },
                tasks.Select(t => t.PayTask.ToString() + t.TaskNum));
            // Each task carries the section's id, code and name.
            Assert.All(tasks, t => Assert.Equal("1341K1Sect K", t.SectNo + t.SectCode + t.SectName));
            Assert.Equal("2", tasks[1].SessionCode);
            // A user without sections or rights gets null.
            Assert.Null(manager.GetWaitProcessTask(Sys, Set, "u1349"));
        }

        [Fact]
        public void InitialisationIsRefusedWithoutTheRightPassword()
        {
            Exec("insert into T_AttrProgress (CodeNo,SectNo) values ('P1351',1351)");
            InitOption option = new InitOption { SectID = "1351", IsProgress = true };
            // A wrong or a missing password throws exactly Exception, and section 1351's progress
            // row survives both calls.
            Assert.Throws<Exception>(() => manager.InitPayDatas(Set, option, "wrong", "R"));
            Assert.Throws<Exception>(() => manager.InitPayDatas(Set, option, null, "R"));
            Assert.Equal("P1351", Assert.Single(manager.GetProgress(Set, "1351")).CodeNo);
        }
    }
}
