/*
 * xUnit tests of the manager's basic services: number allocation, a user's sections, ledger bill
 * lookup, and saving progress rows as one unit. Each test seeds rows with Exec in its own section
 * range and reads them back through the manager.
 */
using System.Linq;
using Obvotra.RoadPay.Entitys.AttributeEntitys;
using Obvotra.Services.DataServices;
using Xunit;

namespace AttributesService.Tests
{
    public class FoundationTests : TestBase
    {
        [Fact]
        public void NumbersNeverRepeatAndEachTableCountsOnItsOwn()
        {
            // Three part numbers are drawn, then two bill numbers, then three part numbers again.
            // All six part numbers differ, and the second run starts right after the first, e.g.
            // 7,8,9 then 10,11,12, so the bill numbers drawn in between use up no part number.
            int[] first = manager.GetMaxPartNo(Set, Sys, 3);
            manager.GetMaxBillNo(Set, Sys, 2);
            int[] second = manager.GetMaxPartNo(Set, Sys, 3);
            Assert.Equal(6, first.Concat(second).Distinct().Count());
            Assert.Equal(first[2] + 1, second[0]);
        }

        [Fact]
        public void SectionsOfAUserAndWhetherASectionExists()
        {
            Exec("insert into T_AttrBidSect (SectID,SectName) values (101,'S101'),(102,'S102')",
                "insert into T_SysUserSect values ('user101',101)");
            // The user is linked only to 101, so a single id-name pair comes back.
            string[][] sects = manager.GetAllSect(Sys, "user101");
            Assert.Equal(new[] { "101", "S101" }, Assert.Single(sects));
            // Section 102 counts as existing although no user is linked to it.
            Assert.True(manager.SectIsExists(Sys, "102"));
            Assert.False(manager.SectIsExists(Sys, "109"));
        }

        [Fact]
        public void LedgerBillsOfASectionAndOneBill()
        {
            Exec("insert into T_AttrBill (BillItemNo,SectNo,OrginQuantity) values ('B201',201,12.5),('B202',202,1)");
            AttrBillEntity bill = Assert.Single(manager.GetBill(Set, "201"));
            Assert.Equal("B201", bill.BillItemNo);
            // OrginQuantity is text in the entity, so it is parsed before comparing it with 12.5.
            Assert.Equal(12.5m, decimal.Parse(manager.GetAttrBill(Set, "B201").OrginQuantity));
            // An unknown bill number gives null.
            Assert.Null(manager.GetAttrBill(Set, "B209"));
        }

        [Fact]
        public void ASavingJobRollsBackWhenOneRowIsRefused()
        {
            Exec("insert into T_AttrProgress (CodeNo,SectNo,Progress) values ('P301',301,10)");
            // P302 is valid, but P303's Progress value 'abc' is not a number.
            DataEntityBase[] rows = {
                new T_AttrProgressEntity { CodeNo = "P302", SectNo = "301", Progress = "20", EditMode = EditMode.Created },
                new T_AttrProgressEntity { CodeNo = "P303", SectNo = "301", Progress = "abc", EditMode = EditMode.Created } };
            // The save answers false instead of throwing, and both the delete of P301 and the
            // insert of P302 are undone, leaving P301 as the only row.
            Assert.False(manager.SaveProgressDatas(Set, rows, new[] { "P301" }));
            Assert.Equal("P301", Assert.Single(manager.GetProgress(Set, "301")).CodeNo);
        }
    }
}
