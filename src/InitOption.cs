using System;

namespace Obvotra.RoadPay.Service.AttributesService
{
	//涂凤Н锯恩玉槐
		
	///<summary>
	///InitOption 石诲场订舍﹃扮砑讹
	///</summary>
	[Serializable]
	public class InitOption
	{
		public string SectID;//废犯
		public string SessionCode;//玡
		/// <summary>
		/// Every option starts false, so a fresh InitOption selects nothing to reset.
		/// </summary>
		public bool IsBargainAccount=false;//跌
		public bool IsPayAccount=false;//跌
		public bool IsCompBill=false;//诲场跌
		public bool IsCompBillIdea=false;//诲_
		public bool IsAlt=false;//跌
		public bool IsAltIdea=false;//_
		/// <summary>
		/// IsPayCert and IsPayCertRule are separate flags and can be set independently.
		/// </summary>
		public bool IsPayCert=false;
		public bool IsPayCertRule=false;
		public bool IsCompFlow=false;//诲
		public bool IsAltFlow=false;
		public bool IsProgress=false;//猔て
	}
}
