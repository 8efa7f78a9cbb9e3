using System;

namespace Obvotra.RoadPay.Service.AttributesService
{
	//涂凤Н锯恩玉槐
	
	///<summary>
	///PartBillBindInfo 钱诲场订钚合钨菉
	///</summary>
	[Serializable]
	public class PartBillBindInfo
	{
		/// <summary>
		/// Both fields stay null until a caller assigns them.
		/// </summary>
		public string BillItemNo = null;
		public string SysPartNo = null;
	}
}
