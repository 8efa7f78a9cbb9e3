/*
 * A serializable holder for a section number, session code, status code with its name, and a
 * counter; each property passes straight through to its private field.
 */
using System;

namespace Obvotra.RoadPay.Service.AttributesService //序出话缴
{
	//序出话缴废犯凤Н锯恩玉槐


	///<summary>
	///SectSessionCompInfo 腹过玉槐
	///</summary>
	[Serializable]
	public class SectSessionCompInfo
	{
		private string sectNo;
		private string sessionCode;
		private string compStatus;
		private string compStatusName;
		private int counter = 0;

		public string SectNo //废犯Η锯恩犯
		{
			get
			{
				return sectNo;
			}
			set
			{
				sectNo = value;
			}
		}
		
		public string SessionCode //锯恩路Ы
		{
			get
			{
				return sessionCode;
			}
			set
			{
				sessionCode = value;
			}
		}

		public string CompStatus //晌铖弦口
		{
			get
			{
				return compStatus;
			}
			set
			{
				compStatus = value;
			}
		}
		
		/// <summary>
		/// Stored separately from CompStatus, so nothing keeps the name matched to the code.
		/// </summary>
		public string CompStatusName //晌铖弦口覆
		{
			get
			{
				return compStatusName;
			}
			set
			{
				compStatusName = value;
			}
		}
		
		public int Counter //鞅恶计
		{
			get
			{
				return counter;
			}
			set
			{
				counter = value;
			}
		}
	}
}
