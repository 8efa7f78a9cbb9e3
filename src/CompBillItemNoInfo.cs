using System;

namespace Obvotra.RoadPay.Service.AttributesService
{
	//涂凤Н锯恩玉槐

	///<summary>
	///CompBillItemNoInfo 誓涂钨菉
	///</summary>
	[Serializable]
	public class CompBillItemNoInfo
	{
		/// <summary>
		/// Both fields stay null until a caller assigns them.
		/// </summary>
		public string BillItemNo = null;
		public string CompedSessionCode = null;
	}
}
