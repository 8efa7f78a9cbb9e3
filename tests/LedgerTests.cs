/*
 * xUnit tests of the ledger side of the manager: section materials, ledger and project bills,
 * parts with their bills, deletion checks, binding, copying between sections, unit prices,
 * progress, other costs, contract amounts and metering rules. Most tests seed rows with Exec in
 * their own section range, act through the manager, and read results back through it or directly
 * through Scalar. The expected rows show which dependent records a delete removes, which values
 * are recomputed or kept, and where blank input falls back to a default.
 */
using System.Linq;
using Obvotra.RoadPay.Entitys.AttributeEntitys;
using Obvotra.RoadPay.Service.AttributesService;
using Obvotra.Services.DataServices;
using Xunit;

namespace AttributesService.Tests
{
    public class LedgerTests : TestBase
    {
        [Fact]
        public void SectionMaterials()
        {
            // Only section 1001's row is expected back, so the list is filtered by section.
            Exec("insert into T_AttrPrjStuff values ('ST1',1001),('ST2',1002)");
            Assert.Equal("ST1", Assert.Single(manager.GetStuffList(Set, "1001")).StuffNo);
        }

        [Fact]
        public void LedgerBillsByStandardItemAndTheirItems()
        {
            Exec("insert into T_AttrBill (BillItemNo,SectNo,StdItemCode) values ('B1011',1011,'S1'),('B1012',1011,'S2'),('B1013',1012,'S1')",
                "insert into T_AttrBillItem values ('I1011','B1011',3,'t'),('I1013','B1013',4,'t')");
            // Section and standard item must both match. B1012 has item S2, B1013 is S1 but lies
            // in section 1012, and S9 matches nothing.
            Assert.Equal("B1011", Assert.Single(manager.SelectBillList(Set, "1011", new[] { "S1", "S9" }, 0)).BillItemNo);
            // Items come only for the bills asked for, so I1013 of B1013 stays out.
            Assert.Equal("I1011", Assert.Single(manager.GetBillItemDetail(Set, new[] { "B1011" })).CodeNo);
        }

        [Fact]
        public void ProjectBillListIsCopiedFromTheStandardOnceThenSaved()
        {
            // The project and standard lists are both emptied first, so the project list starts
            // empty and its only source is the two standard rows.
            Exec("delete from T_SysPrjList", "delete from T_StandardBill",
                "insert into T_StandardBill values ('L1021',null,'101','A','m','C1'),('L1022',null,'102','B','m','C1')",
                "insert into T_AttrBill (BillItemNo,ParentID) values ('B1021','L1021')");
            // With an empty project list, the standard rows L1021 and L1022 come back in that
            // order.
            Assert.Equal(new[] { "L1021", "L1022" }, manager.GetPrjBill(Set).Select(b => b.ListNo));
            Assert.Equal(2, manager.GetStandBill(Set).Length);
            T_SysPrjListEntity[] list = manager.GetPrjBill(Set);
            list[0].EditMode = EditMode.Deleted;
            list[1].ListName = "B2";
            list[1].EditMode = EditMode.Updated;
            T_SysPrjListEntity added = new T_SysPrjListEntity { ListNo = "L1023", ChapterNo = "C1", ListCode = "103", EditMode = EditMode.Created };
            // One save carries a delete, an update and a create together. The new row L1023 has no
            // ListName.
            Assert.True(manager.SaveDatas(Set, new DataEntityBase[] { list[0], list[1], added }));
            // L1021 stays gone although the standard still holds it, so the copy from the standard
            // is not made again. L1022 reads B2 and L1023 reads null.
            Assert.Equal(new[] { "B2", null }, manager.GetPrjBill(Set).Select(b => b.ListName));
            // Deleting L1021 also removed ledger bill B1021, whose ParentID named it.
            Assert.Null(manager.GetAttrBill(Set, "B1021"));
        }

        [Fact]
        public void PartsAndPartBillsWithPriceAndAlteredQuantity()
        {
            // P1033 lies in another section. Changes A1031 and A1032 differ only in the last value
            // inserted.
            Exec("insert into T_AttrPart values ('P1031',1031,'R','2'),('P1032',1031,'R','1'),('P1033',1039,'R','1')",
                "insert into T_SysPrjList (ListNo,ListCode) values ('L1031','301-1')",
                "insert into T_AttrBill (BillItemNo,SectNo,PartNo,ListNo) values ('B1031',1031,'P1031','L1031')",
                "insert into T_AttrBillPrice (CodeNo,ListNo,SectNo,ItemPrice,TempPrice) values ('C1031','L1031',1031,0,7)",
                "insert into T_Alt values ('A1031',1031,'1','9',2),('A1032',1031,'1','9',0)",
                "insert into T_AltList (AltMainNo,BillItemNo,Quantity) values ('A1031','B1031',2.5),('A1032','B1031',100)");
            // Parts come back ordered by their last inserted value, '1' before '2', not by PartNo
            // or by insert order.
            Assert.Equal(new[] { "P1032", "P1031" }, Unpack(manager.GetPart(Set, "1031")).Select(p => ((T_AttrPartEntity)p).PartNo));
            AttrPartBillEntity bill = (AttrPartBillEntity)Assert.Single(Unpack(manager.GetPartBill(Set, "1031")));
            // ListCode comes from T_SysPrjList through the bill's ListNo, L1031.
            Assert.Equal("301-1", bill.ListCode);
            // The ItemPrice stored is 0, so the expected 7 is the TempPrice taking its place.
            Assert.Equal(7m, decimal.Parse(bill.ItemPrice));
            // Only A1031's 2.5 is summed. A1032's 100 for the same bill is left out.
            Assert.Equal(2.5m, decimal.Parse(bill.AltQuantity));
        }

        [Fact]
        public void SavingPartsDeletesWithDependentsBacksUpOnceAndSumsDesignQuantity()
        {
            // Part PA holds B1041 and B1043, and PB holds B1042. B1041 and B1042 each have a
            // change line. B1041 has one clearing row and B1043 has two, worth 2 and 3. Only B1041
            // has a backup and an edit record.
            Exec("insert into T_AttrPart (PartNo,SectNo) values ('PA',1041),('PB',1041)",
                "insert into T_AttrBill (BillItemNo,SectNo,PartNo,OrginQuantity,AdditionalQuantity) values " +
                "('B1041',1041,'PA',1,0),('B1042',1041,'PB',1,0),('B1043',1041,'PA',10,1)",
                "insert into T_AltList (AltMainNo,BillItemNo) values ('A1041','B1041'),('A1042','B1042')",
                "insert into T_QuantityClear values ('Q1041','M',1041,'B1041',1),('Q1042','M',1041,'B1043',2),('Q1043','M',1041,'B1043',3)",
                "insert into T_OrginBillInfo (BillItemNo) values ('B1041')",
                "insert into T_EditBillInfo (EditID,BillItemNo) values ('E1041','B1041')");
            T_AttrBillEntity bill = manager.GetAttrBill(Set, "B1043");
            bill.ReadStatus = "9";
            bill.OrginQuantity = "20";
            bill.EditMode = EditMode.Updated;
            // B1043 is saved as edited, together with deletion of part PB, bill B1041 and clearing
            // row Q1043.
            Assert.True(manager.SavePartDatas(Set, "1041", new DataEntityBase[] { bill },
                new[] { "PB" }, new[] { "B1041" }, new[] { "Q1043" }));
            // Both change lines are gone: A1041's bill was deleted directly, and A1042's bill
            // B1042 went with its part PB.
            Assert.Equal("0", Scalar("select count(*) from T_AltList where AltMainNo in ('A1041','A1042')"));
            // Only Q1042 is left. Q1043 was deleted by name, and Q1041 went with bill B1041.
            Assert.Equal("1", Scalar("select count(*) from T_QuantityClear where SectNo = 1041"));
            Assert.Equal("0", Scalar("select count(*) from T_EditBillInfo where BillItemNo = 'B1041'"));
            Assert.Equal(new[] { "B1043" }, manager.GetBill(Set, "1041").Select(b => b.BillItemNo));
            Assert.Equal("PA", Scalar("select string_agg(PartNo, ',') from T_AttrPart where SectNo = 1041"));
            // OrginQuantity 20 + AdditionalQuantity 1 + the remaining clearing 2 = 23. Q1043's 3
            // no longer counts.
            Assert.Equal(23m, decimal.Parse(manager.GetAttrBill(Set, "B1043").DesignQuantity));
            bill.OrginQuantity = "30";
            // A second save of the same entity, still marked Updated and with no deletions,
            // recomputes 30 + 1 + 2 = 33.
            Assert.True(manager.SavePartDatas(Set, "1041", new DataEntityBase[] { bill }, null, null, null));
            Assert.Equal(33m, decimal.Parse(manager.GetAttrBill(Set, "B1043").DesignQuantity));
            // The backup of B1043 holds 10, its value before the first save, not 20 or 30. A later
            // save therefore leaves an existing backup alone.
            Assert.Equal("B1043:10.0000", Scalar("select string_agg(BillItemNo || ':' || OrginQuantity, ',') from T_OrginBillInfo where SectNo = 1041"));
        }

        [Fact]
        public void ImportedPartsReplaceTheSection()
        {
            Exec("insert into T_AttrPart (PartNo,SectNo) values ('P1051',1051)",
                "insert into T_AttrBill (BillItemNo,SectNo) values ('B1051',1051)");
            DataEntityBase[] imported = {
                new T_AttrPartEntity { PartNo = "P1052", SectNo = "1051", EditMode = EditMode.Created },
                new T_AttrBillEntity { BillItemNo = "B1052", SectNo = "1051", PartNo = "P1052", EditMode = EditMode.Created } };
            // The existing P1051 and B1051 are expected to vanish, so the imported rows replace
            // the section's parts and bills rather than adding to them.
            Assert.True(manager.SaveImportsPartDatas(Set, imported, "1051"));
            Assert.Equal("B1052", Assert.Single(manager.GetBill(Set, "1051")).BillItemNo);
            Assert.Equal("P1052", ((T_AttrPartEntity)Assert.Single(Unpack(manager.GetPart(Set, "1051")))).PartNo);
        }

        [Fact]
        public void MeteredOrAlteredBillsCannotBeDeleted()
        {
            Exec("insert into T_AttrBill (BillItemNo,SectNo,PartNo) values ('B1061',1061,'P1061'),('B1062',1061,'P1062'),('B1063',1061,'P1063')",
                "insert into T_MidBookList (SectNo,BillItemNo) values (1061,'B1061')",
                "insert into T_AltList (AltMainNo,BillItemNo) values ('A1061','B1062')");
            // B1061 is on a metering list, so it cannot be deleted.
            Assert.False(manager.CanDeletePartBill(Set, null, new[] { "B1061" }));
            // Part P1062 is refused because its bill B1062 has a change line.
            Assert.False(manager.CanDeletePartBill(Set, new[] { "P1062" }, null));
            Assert.True(manager.CanDeletePartBill(Set, new[] { "P1063" }, null));
            // A deletable part together with a blocked bill refuses the whole request.
            Assert.False(manager.CanDeletePartBill(Set, new[] { "P1063" }, new[] { "B1061" }));
            // True when at least one listed bill is on the section's metering list. B1062 is only
            // on a change list, so it gives false.
            Assert.True(manager.IsComp(Set, "1061", new[] { "B1061", "B1063" }));
            Assert.False(manager.IsComp(Set, "1061", new[] { "B1062" }));
        }

        [Fact]
        public void BindingAndReplacingBills()
        {
            Exec("insert into T_AttrBill (BillItemNo,SectNo,ListNo) values ('B1071',1071,'L1'),('B1072',1071,'L1')",
                "insert into T_AltList (AltMainNo,BillItemNo,ListNo) values ('A1071','B1071','L1')");
            // B1072 is sent with no SysPartNo, and the call still succeeds.
            Assert.True(manager.SaveBind2PartData(Set, new[] {
                new PartBillBindInfo { BillItemNo = "B1071", SysPartNo = "SP" }, new PartBillBindInfo { BillItemNo = "B1072" } }));
            Assert.Equal("SP", manager.GetAttrBill(Set, "B1071").SysPartNo);
            // Binding B1071 again without SysPartNo clears the earlier SP to null.
            Assert.True(manager.SaveBind2PartData(Set, new[] { new PartBillBindInfo { BillItemNo = "B1071" } }));
            Assert.Null(manager.GetAttrBill(Set, "B1071").SysPartNo);
            // Only the listed bill moves to L2, and its change line A1071 follows it. B1072 keeps
            // L1.
            Assert.True(manager.ReplaceBill(Set, new[] { "B1071" }, "L2"));
            Assert.Equal("L2", manager.GetAttrBill(Set, "B1071").ListNo);
            Assert.Equal("L1", manager.GetAttrBill(Set, "B1072").ListNo);
            Assert.Equal("L2", Scalar("select ListNo from T_AltList where AltMainNo = 'A1071'"));
        }

        [Fact]
        public void CopyingPartsAndBillsToAnotherSection()
        {
            // Section 1081 has root part P1081, its child P1082, and bill B1081 on the child (orig
            // 4, design 5, bargain 3). Target section 1082 already holds P1089.
            Exec("insert into T_AttrPart (PartNo,SectNo,ParentNo) values ('P1081',1081,'R'),('P1082',1081,'P1081'),('P1089',1082,'R')",
                "insert into T_AttrBill (BillItemNo,SectNo,PartNo,OrginQuantity,DesignQuantity,BargainQuantity) values ('B1081',1081,'P1082',4,5,3)");
            Assert.True(manager.CopyPart2Sect(Set, Sys, "1081", "1082", 1));
            T_AttrPartEntity[] parts = Unpack(manager.GetPart(Set, "1082")).Cast<T_AttrPartEntity>().ToArray();
            // Two parts, not three, so P1089 no longer shows in the target.
            Assert.Equal(2, parts.Length);
            Assert.All(parts, p => Assert.StartsWith("1082-", p.PartNo));
            // The copied child's ParentNo points to the copied parent, not to P1081.
            T_AttrPartEntity child = parts.Single(p => p.ParentNo != "R");
            Assert.Contains(parts, p => p.PartNo == child.ParentNo);
            AttrBillEntity bill = Assert.Single(manager.GetBill(Set, "1082"));
            Assert.StartsWith("1082-", bill.BillItemNo);
            Assert.Equal(child.PartNo, bill.PartNo);
            // With option 1 only OrginQuantity is carried over; the design and bargain quantities
            // stay null.
            Assert.Equal(new string[] { "4.0000", null, null }, new[] { bill.OrginQuantity, bill.DesignQuantity, bill.BargainQuantity });
            Assert.True(manager.CopyPart2Sect(Set, Sys, "1081", "1083", 2));
            // With option 2, into section 1083, the design quantity 5 is carried over.
            Assert.Equal("5.0000", Assert.Single(manager.GetBill(Set, "1083")).DesignQuantity);
        }

        [Fact]
        public void ContractUnitPrices()
        {
            // L1091 and L1093 use template T1091, flagged 1, and L1092 uses T1092, flagged 0.
            // L1091 has prices in section 1091 (8) and section 1092 (9).
            Exec("insert into T_SysBillTemp values ('T1091',1),('T1092',0)",
                "insert into T_SysPrjList (ListNo,ChapterNo,TempID,OrderNo) values ('L1091','C109','T1091','1'),('L1092','C109','T1092','2'),('L1093','C109','T1091','3')",
                "insert into T_AttrBillPrice (CodeNo,ListNo,SectNo,ItemPrice,IsTemp) values ('C1091','L1091',1091,8,1),('C1092','L1091',1092,9,1)");
            SysPrjListPrice[] prices = Unpack(manager.GetSysPrjListPrice(Set, "1091", new[] { "C109" })).Cast<SysPrjListPrice>().ToArray();
            // Only lists on the flag-1 template come back.
            Assert.Equal(new[] { "L1091", "L1093" }, prices.Select(p => p.ListNo));
            // L1091 gets section 1091's price 8, not 9. L1093 has no price row, so it gets null.
            Assert.Equal(new[] { "8.0000", null }, prices.Select(p => p.ItemPrice));
            // Creates C1093 and deletes C1091 in one call, leaving C1093 as the section's only
            // temporary price.
            Assert.True(manager.SaveBillPrice(Set, new DataEntityBase[] {
                new T_AttrBillPriceEntity { CodeNo = "C1093", ListNo = "L1093", SectNo = "1091", TempPrice = "5", IsTemp = "1", EditMode = EditMode.Created } },
                new[] { "C1091" }));
            Assert.Equal("C1093", ((T_AttrBillPriceEntity)Assert.Single(Unpack(manager.GetTempAttrBillPrice(Set, "1091")))).CodeNo);
        }

        [Fact]
        public void ProgressIsSavedAndReadByMonth()
        {
            Exec("insert into T_AttrProgress (CodeNo,SectNo,CompYear,CompMonth) values ('P1101',1101,'2026','01')");
            Assert.True(manager.SaveProgressDatas(Set, new DataEntityBase[] {
                new T_AttrProgressEntity { CodeNo = "P1102", SectNo = "1101", CompYear = "2026", CompMonth = "03", Progress = "0.5", EditMode = EditMode.Created },
                new T_AttrProgressEntity { CodeNo = "P1103", SectNo = "1101", CompYear = "2026", CompMonth = "02", EditMode = EditMode.Created } },
                new[] { "P1101" }));
            // P1101 was deleted in the same save. P1103 (February) comes before P1102 (March), the
            // reverse of their save order, and P1103 was saved without any Progress value.
            Assert.Equal(new[] { "P1103", "P1102" }, manager.GetProgress(Set, "1101").Select(p => p.CodeNo));
        }

        [Fact]
        public void OtherCostsAndContractAmounts()
        {
            Exec("insert into T_SysOtherCost values ('O1111')",
                "insert into T_MPayAMTRule (CostCode) values ('K1'),('K2')", "insert into T_PayCert (ListCode) values ('K2'),('K3')");
            Assert.True(manager.SaveOtherCosts(Set, new DataEntityBase[] { new T_SysOtherCostEntity { OtherCostNo = "O1112", EditMode = EditMode.Created } }, new[] { "O1111" }));
            string[] costs = manager.GetSysOtherCost(Set).Select(c => c.OtherCostNo).ToArray();
            Assert.Contains("O1112", costs);
            Assert.DoesNotContain("O1111", costs);
            // The codes come from both T_MPayAMTRule and T_PayCert, and K2, present in both,
            // appears once.
            Assert.Equal(new[] { "K1", "K2", "K3" }, manager.GetOtherCostCode(Set).OrderBy(c => c));
            Exec("insert into T_SectContractAMT values (1111,'OLD',1,null)");
            Assert.True(manager.SaveSectContractAMTDatas(Set, "1111", new[] {
                new T_SectContractAMTEntity { SectID = "1111", ChapterID = "C1", ContractAMT = "1234.5", Flag = "F", EditMode = EditMode.Created } }));
            // Only C1 is left, so the save replaces the section's earlier row.
            Assert.Equal("C1", Assert.Single(manager.GetSectContractAMTDatas(Set, "1111")).ChapterID);
            SectContractAMT amt = Assert.Single(manager.GetSectContractAMT(Set, "1111"));
            // This reader gives ContractAMT as a decimal, not as text.
            Assert.Equal(1234.5m, amt.ContractAMT);
            Assert.Equal("F", amt.Flag);
        }

        [Fact]
        public void MeteringRulesAndTheirDefaults()
        {
            // Saving nothing succeeds and leaves the defaults: all four price factors are 1 and
            // IsSumAMT is false.
            Assert.True(manager.SavePrjPayProp(null, Set));
            Assert.Equal(new decimal[] { 1, 1, 1, 1 }, manager.GetQuantityPricePer(Set));
            Assert.False(manager.GetIsSumAMT(Set));
            Assert.True(manager.SavePrjPayProp(new DataEntityBase[] {
                new T_PrjPayPropEntity { AMTPrecision = "2", IsSumAMT = true, DesignPricePer = "0.5", BargainPricePer = "", ChangePricePer = "2", AbandonPricePer = " ", EditMode = EditMode.Created },
                new T_PrjQuantityPrecisionEntity { ItemUnit = "m", QuantityPrecision = "3", EditMode = EditMode.Created } }, Set));
            // The empty and whitespace factors read back as 1, while 0.5 and 2 are kept, in the
            // order Design, Bargain, Change, Abandon.
            Assert.Equal(new decimal[] { 0.5m, 1, 2, 1 }, manager.GetQuantityPricePer(Set));
            Assert.True(manager.GetIsSumAMT(Set));
            Assert.Equal(2, manager.GetAMTPrecision(Set));
            Assert.Equal("3", Assert.Single(manager.GetQuantityPrecisions(Set)).QuantityPrecision);
            // A later save with an empty settings row replaces the earlier one. The factors return
            // to 1 and AMTPrecision reads 0.
            Assert.True(manager.SavePrjPayProp(new DataEntityBase[] { new T_PrjPayPropEntity { EditMode = EditMode.Created } }, Set));
            Assert.Equal(new decimal[] { 1, 1, 1, 1 }, manager.GetQuantityPricePer(Set));
            Assert.Equal(0, manager.GetAMTPrecision(Set));
        }

        [Fact]
        public void EmptyOrUnknownInputAnswersAsTheCodeSays()
        {
            // Lookups that find nothing answer null rather than an empty array. Saving or checking
            // nothing answers true, and copying from a section without parts answers false.
            Assert.Null(manager.GetStuffList(Set, "1199"));
            Assert.Null(manager.GetBillItemDetail(Set, new string[0]));
            Assert.True(manager.SaveDatas(Set, null));
            Assert.True(manager.CanDeletePartBill(Set, null, null));
            Assert.Null(manager.GetPart(Set, "1199"));
            Assert.False(manager.CopyPart2Sect(Set, Sys, "1199", "1198", 0));
            Assert.Null(manager.GetSectContractAMT(Set, "1199"));
        }
    }
}
