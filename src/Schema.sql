-- RoadPay attributes service: the tables that its SQL and entities name.
-- int: compared with unquoted numbers; numeric(18,4): quantities, prices, amounts, rates;
-- bit: flags read as bool; varchar otherwise.

-- 系统参数
create table T_AttrBidSect (SectID int primary key, SectCode varchar(50), SectName varchar(200), SpecialtyCode varchar(50));
create table T_SysUserSect (UserId varchar(50), SectNo int);
create table T_SysUserGrp (UserID varchar(50), GrpID varchar(50));
create table T_SysGrpPrms (GrpID varchar(50), FuncID varchar(50));
create table T_SysAppFunc (FuncID varchar(50) primary key, CnName varchar(200));
create table T_SysMaxNo (SetName varchar(100), TableName varchar(100), FieldName varchar(100), MaxNo int,
    primary key (SetName, TableName, FieldName));
create table T_AccountSet (ProjectName varchar(200));

-- 清单和章节
create table T_StandardBill (ListNo varchar(50) primary key, ParentNo varchar(50), ListCode varchar(50), ListName varchar(200),
    ItemUnit varchar(50), ChapterNo varchar(50));
create table T_SysPrjList (ListNo varchar(50) primary key, ParentNo varchar(50), ChapterNo varchar(50), ListCode varchar(50),
    ListName varchar(200), ItemUnit varchar(50), QuantityPrecision varchar(10), AmountPrecision varchar(10),
    TempID varchar(50), OrderNo varchar(50));
create table T_SysBillTemp (TempID varchar(50) primary key, IsUsed int);
create table T_SysChapter (ChapterID varchar(50) primary key, ChapterCode varchar(50), ChapterName varchar(200), ChapterCodeRule varchar(50));
create table T_ChapterSpecialty (ChapterID varchar(50), SpecialtyCode varchar(50));

-- 台帐
create table T_AttrPart (PartNo varchar(50) primary key, SectNo int, ParentNo varchar(50), OrderNo varchar(50));
create table T_AttrBill (BillItemNo varchar(50) primary key, SectNo int, PartNo varchar(50), ListNo varchar(50),
    ParentID varchar(50), StdItemCode varchar(50), SysPartNo varchar(50), PartName varchar(200), MonitPicket varchar(100),
    OrginQuantity numeric(18,4), BargainQuantity numeric(18,4), AdditionalQuantity numeric(18,4), DesignQuantity numeric(18,4),
    ReadStatus int, Remarks varchar(500), DesignPicNo varchar(100), StartPile varchar(50), EndPile varchar(50),
    StartSpecifiers varchar(100), EndSpecifiers varchar(100), PerfectDesignPicNo varchar(100), PerfectDate varchar(50),
    EngineeringNumber varchar(100));
create table T_AttrBillItem (CodeNo varchar(50) primary key, BillItemNo varchar(50), Quantity numeric(18,4), ItemType varchar(50));
create table T_AttrBillPrice (CodeNo varchar(50) primary key, ListNo varchar(50), SectNo int, ItemPrice numeric(18,4),
    TempPrice numeric(18,4), ContractQuantity numeric(18,4), IsInterim varchar(10), IsNewPrice varchar(10),
    NewPriceDate varchar(50), IsTemp int, OfficialSessionCode varchar(50));
create table T_AttrPrjStuff (StuffNo varchar(50) primary key, SectNo int);
create table T_AttrProgress (CodeNo varchar(50) primary key, SectNo int, CompYear varchar(10), CompMonth varchar(10),
    Progress numeric(18,4));
create table T_AttrPayProp (SectID int, ContractAMTPrecision varchar(10));
create table T_ContractPrecision (SectNo int, IsInt bit);
create table T_SectContractAMT (SectID int, ChapterID varchar(50), ContractAMT numeric(18,4), Flag varchar(50));
create table T_SysOtherCost (OtherCostNo varchar(50) primary key);
create table T_SupervisingInfo (SectID int primary key);
create table T_PartTemp (PartTempNo varchar(50) primary key);
create table T_AttrPartTmp (AltMainNo varchar(50));

-- 工程量清理、变更、自动计算
create table T_QuantityClearMain (ClearID varchar(50) primary key, SectNo int, OrderNo varchar(50));
create table T_QuantityClear (QCID varchar(50) primary key, ClearID varchar(50), SectNo int, BillItemNo varchar(50),
    Quantity numeric(18,4));
create table T_OrginBillInfo (BillItemNo varchar(50) primary key, SectNo int, ListNo varchar(50), MonitPicket varchar(100),
    PartName varchar(200), OrginQuantity numeric(18,4), BargainQuantity numeric(18,4), AdditionalQuantity numeric(18,4),
    Remarks varchar(500));
create table T_EditBillInfo (EditID varchar(50) primary key, BillItemNo varchar(50), ListNo varchar(50), SectNo int,
    SessionCode int, MonitPicket varchar(100), PartName varchar(200), OrginQuantity numeric(18,4),
    BargainQuantity numeric(18,4), AdditionalQuantity numeric(18,4), Remarks varchar(500), ReadStatus int,
    ApprovedDate varchar(50), ApprovedRegName varchar(100), ApprovedUserName varchar(100), ApprovedUserID varchar(50));
create table T_BillValidInfo (ListCode varchar(50), SectNo int);
create table T_AutoCalBill (ListNo varchar(50), SectNo int, CalPer numeric(18,4));
create table T_ExcludeBill (ListNo varchar(50), SectNo int);
create table T_Alt (AltMainNo varchar(50) primary key, SectNo int, AltType varchar(50), AuditStatus varchar(50), AltStatus int);
create table T_AltList (AltMainNo varchar(50), BillItemNo varchar(50), ListNo varchar(50), Quantity numeric(18,4));
create table T_AltAffix (AltMainNo varchar(50));
create table T_AltAudit (SectNo int);
create table T_AltAuditFlow (SectNo int);
create table T_AltAuditFlowMain (SectNo int);

-- 计量和支付
create table T_MidBookList (SectNo int, SessionCode int, BillItemNo varchar(50), AltMainNo varchar(50), CompStatus int,
    AuditStatus varchar(50));
create table T_MidBookAudit (SectNo int, SessionCode int);
create table T_MidBookAuditFlow (SectNo int);
create table T_MidBookAuditFlowMain (SectNo int);
create table T_PayCert (SectNo int, SessionCode int, ListCode varchar(50));
create table T_MPayAMTRule (SectNo int, SessionCode int, CostCode varchar(50));
create table T_PrjPayProp (AMTPrecision varchar(10), IsSumAMT bit, DesignPricePer varchar(20), BargainPricePer varchar(20),
    ChangePricePer varchar(20), AbandonPricePer varchar(20));
create table T_PrjQuantityPrecision (ItemUnit varchar(50), QuantityPrecision varchar(10));
