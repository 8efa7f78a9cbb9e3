/*
 * Integration tests drive AttributesManager against a database seeded with raw SQL, each test
 * using its own section numbers so seeded rows from one test don't collide with another's. They
 * cover importing account data, clearance headers and rows, bill validity records, contract
 * quantities by specialty, auto-calculated bill quantities, altered quantities, standard
 * materials, supervising units, the account set and fetching a CAD wrapper file. Results are
 * checked either as returned entities or after Unpack turns a packed byte array into objects.
 */
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Obvotra.RoadPay.Entitys.AttributeEntitys;
using Obvotra.Services.DataServices;
using Xunit;

namespace AttributesService.Tests
{
    public class QuantityTests : TestBase
    {
        [Fact]
        public void ImportReplacesTheSectionAndSumsDesignQuantity()
        {
            // Seeds a row in each table the import is expected to replace for section 1201;
            // T_AltList has no section column and is tied to the section only through alteration
            // A1201.
            Exec("insert into T_AttrPart (PartNo,SectNo) values ('P1201',1201)",
                "insert into T_AttrBill (BillItemNo,SectNo) values ('B1201',1201)",
                "insert into T_Alt (AltMainNo,SectNo) values ('A1201',1201)", "insert into T_AltList (AltMainNo) values ('A1201')",
                "insert into T_QuantityClearMain values ('M1201',1201,'1')", "insert into T_QuantityClear values ('Q1201','M1201',1201,'B1201',1)");
            // The import supplies a new bill B1202 with original quantity 5 and one cleared
            // quantity of 2 against it.
            Assert.True(manager.ImportAccountDatas(Set, "1201", new DataEntityBase[] {
                new T_AttrBillEntity { BillItemNo = "B1202", SectNo = "1201", OrginQuantity = "5", EditMode = EditMode.Created },
                new T_QuantityClearEntity { QCID = "Q1202", SectNo = "1201", BillItemNo = "B1202", Quantity = "2", EditMode = EditMode.Created } }));
            // Design quantity is expected as original plus cleared, 5 + 2 = 7, shown with four
            // decimals.
            Assert.Equal("7.0000", Assert.Single(manager.GetBill(Set, "1201")).DesignQuantity);
            // The seeded part, alteration list and clearance Q1201 were not in the imported set,
            // yet all are expected gone afterwards.
            Assert.Null(manager.GetPart(Set, "1201"));
            Assert.Equal("0", Scalar("select count(*) from T_AltList where AltMainNo = 'A1201'"));
            Assert.Equal(new[] { "Q1202" }, manager.GetExistsQCIDs(Set, "1201"));
        }

        [Fact]
        public void ClearingHeadersAndRows()
        {
            // Bill B1211 starts at original quantity 10, and section 1211 gets a precision row of
            // '0'.
            Exec("insert into T_AttrBill (BillItemNo,SectNo,OrginQuantity) values ('B1211',1211,10)",
                "insert into T_ContractPrecision values (1211,'0')");
            Assert.True(manager.SaveClearMainInfo(Set, "1211", new DataEntityBase[] {
                new T_QuantityClearMainEntity { ClearID = "M1211", SectNo = "1211", OrderNo = "2", EditMode = EditMode.Created },
                new T_QuantityClearMainEntity { ClearID = "M1212", SectNo = "1211", OrderNo = "1", EditMode = EditMode.Created },
                new T_QuantityClearEntity { QCID = "Q1211", ClearID = "M1211", SectNo = "1211", BillItemNo = "B1211", Quantity = "3", EditMode = EditMode.Created },
                new T_QuantityClearEntity { QCID = "Q1212", ClearID = "M1212", SectNo = "1211", BillItemNo = "B1211", Quantity = "4", EditMode = EditMode.Created } }, null));
            // Headers come back ordered by OrderNo rather than insertion order, so M1212 (order 1)
            // precedes M1211 (order 2).
            Assert.Equal(new[] { "M1212", "M1211" }, manager.GetClearInfos(Set, "1211").Select(m => m.ClearID));
            // Deleting header M1212 is expected to take its row Q1212 with it, which the next two
            // checks confirm through both the entity getter and the packed getter.
            Assert.True(manager.SaveClearMainInfo(Set, "1211", null, new[] { "M1212" }));
            Assert.Equal("M1211", Assert.Single(manager.GetClearInfos(Set, "1211")).ClearID);
            Assert.Equal("Q1211", Assert.Single(manager.GetClearQuantities(Set, "1211")).QCID);
            Assert.Equal("Q1211", ((T_QuantityClearEntity)Assert.Single(Unpack(manager.GetClearQuantityDatas(Set, "1211")))).QCID);
            // 10 original plus the 3 still cleared under M1211 gives 13; the 4 under the deleted
            // header no longer counts.
            Assert.Equal("13.0000", manager.GetAttrBill(Set, "B1211").DesignQuantity);
            // Section 1211, whose precision row is '0', reports false; section 1219, with no
            // precision row, reports true.
            Assert.False(manager.ContractAMTIsInt(Set, "1211"));
            Assert.True(manager.ContractAMTIsInt(Set, "1219"));
        }

        [Fact]
        public void BillValidityTable()
        {
            // Z2 belongs to another section and should survive the save, while Z9 belongs to 1221
            // and should be replaced.
            Exec("insert into T_BillValidInfo values ('Z2',1222),('Z9',1221)");
            Assert.True(manager.SaveBillValidInfo(Set, new DataEntityBase[] {
                new T_BillValidInfoEntity { ListCode = "Z1", SectNo = "1221", EditMode = EditMode.Created } }, "1221"));
            // Z9 is absent, so the save replaces all of section 1221's rows rather than adding to
            // them.
            Assert.Equal(new[] { "Z1:1221", "Z2:1222" }, Unpack(manager.GetBillValidInfo(Set))
                .Cast<T_BillValidInfoEntity>().Select(v => v.ListCode + ":" + v.SectNo));
            Assert.True(manager.ClearBillValidInfo(Set));
            // After clearing, the getter returns null rather than an empty pack.
            Assert.Null(manager.GetBillValidInfo(Set));
        }

        [Fact]
        public void ContractQuantitiesOfASpecialty()
        {
            // Chapter C123 belongs to specialty SP3 and holds lists 301 and 302; only L1231 has
            // price rows, spread over three sections.
            Exec("insert into T_SysChapter values ('C123','3','Ch3',null)", "insert into T_ChapterSpecialty values ('C123','SP3')",
                "insert into T_SysPrjList (ListNo,ChapterNo,ListCode) values ('L1231','C123','301'),('L1232','C123','302')",
                "insert into T_AttrBillPrice (CodeNo,ListNo,SectNo,ContractQuantity) values ('C1231','L1231',1231,10),('C1232','L1231',1232,5),('C1233','L1231',1233,100)",
                "insert into T_AttrBidSect (SectID,SpecialtyCode) values (1231,'SP3')", "insert into T_AttrPayProp values (1231,'2')");
            // Only sections 1231 and 1232 are requested, so the 100 in section 1233 is left out.
            DataTable quantity = (DataTable)Assert.Single(Unpack(manager.RetrieveContractQuantity(Set, "SP3", new[] { "1231", "1232" })));
            Assert.Equal("T_Quantity", quantity.TableName);
            // L1231 sums 10 + 5 = 15 as a decimal; L1232 has no price rows and yields DBNull
            // rather than zero.
            Assert.Equal(new object[] { 15m, System.DBNull.Value }, quantity.Rows.Cast<DataRow>().Select(r => r["Quantity"]));
            DataTable bills = (DataTable)Assert.Single(Unpack(manager.GetSysBillBySpecialityCode(Set, "SP3")));
            Assert.Equal("T_ContractBill", bills.TableName);
            Assert.Equal(2, bills.Rows.Count);
            // Reads across both connection sets; only section 1231 is tied to SP3 through
            // T_AttrBidSect, giving one row whose precision '2' comes from its pay-property row.
            DataRow price = ((DataTable)Assert.Single(Unpack(manager.GetSectContractBill(Sys, Set, "SP3")))).Rows.Cast<DataRow>().Single();
            Assert.Equal("2", price["ContractAMTPrecision"]);
        }

        [Fact]
        public void AutoCalculatedQuantityMatchesTheFigureWorkedByHand()
        {
            // L1 and L2 are priced lists that feed the base; LA is priced at 20, LX carries a
            // large amount, and LB has no price row at all.
            Exec("insert into T_AttrBillPrice (CodeNo,ListNo,SectNo,ItemPrice,TempPrice) values " +
                "('C1241','L1',1241,10,null),('C1242','L2',1241,0,4),('C1243','LA',1241,20,null),('C1244','LX',1241,100,null)",
                "insert into T_AttrBill (BillItemNo,SectNo,ListNo,OrginQuantity,AdditionalQuantity,BargainQuantity) values " +
                "('B1241',1241,'L1',3,1,0.5),('B1242',1241,'L2',2.3,null,null),('B1243',1241,'LA',1,null,null),('B1244',1241,'LX',9,null,null),('B1245',1241,'LB',7,null,null)",
                "insert into T_QuantityClearMain values ('M1241',1241,'1')", "insert into T_QuantityClear values ('Q1241','M1241',1241,'B1241',0.5)",
                "insert into T_Alt (AltMainNo,SectNo) values ('A1241',1241)", "insert into T_AltList (AltMainNo,BillItemNo,Quantity) values ('A1241','B1242',1)");
            // The expected base counts only L1 and L2: L1 adds its cleared 0.5 to original,
            // additional and bargain quantities at item price 10, and L2 has a zero item price, so
            // temporary price 4 applies to 2.3 plus the altered 1. LX's 9 × 100 = 900 and LA's own
            // 20 stay out.
            Assert.True(manager.SaveAutoCalBill(Set, "1241", new DataEntityBase[] {
                new T_AutoCalBillEntity { ListNo = "LA", SectNo = "1241", CalPer = "0.3", EditMode = EditMode.Created },
                new T_AutoCalBillEntity { ListNo = "LB", SectNo = "1241", CalPer = "0.5", EditMode = EditMode.Created },
                new T_ExcludeBillEntity { ListNo = "LA", SectNo = "1241", EditMode = EditMode.Created },
                new T_ExcludeBillEntity { ListNo = "LX", SectNo = "1241", EditMode = EditMode.Created } }));
            // (3+1+0.5+0.5)*10 = 50, round((2.3+1)*4) = 13; 63 * 0.3 / 20 = 0.945 -> 0.95; LB has no price -> 0
            Assert.Equal("0.9500", manager.GetAttrBill(Set, "B1243").OrginQuantity);
            // LB is auto-calculated at 0.5 but has no price row, so it gets zero rather than
            // failing.
            Assert.Equal("0.0000", manager.GetAttrBill(Set, "B1245").OrginQuantity);
            Assert.Equal(2, Unpack(manager.GetAutoCalBill(Set, "1241")).Length);
            // Sorted before comparing because the getter's order is not what this test checks.
            Assert.Equal(new[] { "LA", "LX" }, manager.GetExcludeCalBill(Set, "1241").Select(e => e.ListNo).OrderBy(l => l));
            Assert.Equal(2, Unpack(manager.GetExcludeCalBillBuffers(Set, "1241")).Length);
        }

        [Fact]
        public void AlteredQuantitiesOfFinishedAlterations()
        {
            // All three alterations are in section 1251 with status '9'; A1252 differs from A1251
            // only in its last column, and A1253 only in its type.
            Exec("insert into T_Alt values ('A1251',1251,'T','9',2),('A1252',1251,'T','9',1),('A1253',1251,'U','9',2)",
                "insert into T_AltList (AltMainNo,BillItemNo,Quantity) values ('A1251','B1251',2),('A1251','B1251',3),('A1252','B1251',50),('A1253','B1251',70)");
            DataRow row = ((DataTable)Assert.Single(Unpack(manager.GetAltQuantitys(Set, "1251", "T")))).Rows.Cast<DataRow>().Single();
            // Only A1251's rows count, 2 + 3 = 5; A1252's 50 and A1253's 70 are left out, and the
            // two rows for the same bill merge into one.
            Assert.Equal(5m, row["AltQuantity"]);
            // No alterations of type V exist, so the result is null rather than an empty table.
            Assert.Null(manager.GetAltQuantitys(Set, "1251", "V"));
        }

        [Fact]
        public void StandardMaterialsSupervisingUnitAndAccountSet()
        {
            Exec("insert into T_PartTemp values ('PT1261')", "insert into T_AccountSet values ('Road 1')");
            // One call both adds PT1262 and deletes PT1261 by key.
            Assert.True(manager.SavePartTempEntity(Set, new DataEntityBase[] { new T_PartTempEntity { PartTempNo = "PT1262", EditMode = EditMode.Created } }, new[] { "PT1261" }));
            Assert.Equal("PT1262", ((T_PartTempEntity)Assert.Single(Unpack(manager.GetPartTempEntity(Set)))).PartTempNo);
            Assert.Null(manager.GetSupervisingSectInfo(Set, "1261"));
            Assert.True(manager.SaveSupervisingSectInfo(Set, new T_SupervisingInfoEntity { SectID = "1261", EditMode = EditMode.Created }));
            // Saving the same created entity a second time must still succeed, and the getter
            // still finds a single record for 1261.
            Assert.True(manager.SaveSupervisingSectInfo(Set, new T_SupervisingInfoEntity { SectID = "1261", EditMode = EditMode.Created }));
            Assert.Equal("1261", manager.GetSupervisingSectInfo(Set, "1261").SectID);
            // The project name comes from the seeded T_AccountSet row.
            Assert.Equal("Road 1", manager.GetUsedProject(Set).ProjectName);
        }

        [Fact]
        public void CadWrapperFileBesideTheExecutable()
        {
            // The file goes beside the test runner's executable under CADVer, where the manager is
            // expected to look.
            string dir = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "CADVer");
            Directory.CreateDirectory(Path.Combine(dir, "07-09"));
            File.WriteAllBytes(Path.Combine(dir, "07-09", "Interop.AutoCAD.dll"), new byte[] { 7, 9 });
            try
            {
                // Version 1 is expected to read the file from the 07-09 folder; version 0 finds no
                // file and yields null.
                Assert.Equal(new byte[] { 7, 9 }, manager.DownloadCADWrapFile(1));
                Assert.Null(manager.DownloadCADWrapFile(0));
            }
            finally
            {
                // Runs even when an assertion fails, so a leftover file can't affect later runs.
                Directory.Delete(dir, true);
            }
        }
    }
}
