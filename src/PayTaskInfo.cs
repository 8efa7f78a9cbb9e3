/*
 * Declares a byte-backed PayTask enum and a serializable PayTaskInfo record whose properties read
 * and write private fields directly, with no validation, so callers may set them in any order.
 */
using System;

namespace Obvotra.RoadPay.Service.AttributesService //缴瓜锯
{
	//缴瓜锯涂凤Н锯恩玉槐


	public enum PayTask : byte //缴瓜锯
	{
		AccountApproved = 0, //锯恩
		CompBillDeclare = 1, //晌铖煞缴
		CompBillAudit = 2, //晌铖煞缴摸衬
		AltDeclare = 4, //揖姜煞揖
		AltAudit = 8 //揖姜煞揖摸衬
	}

	///<summary>
	///PayTaskInfo 缴瓜锯玉槐
	///</summary>
	[Serializable]
	public class PayTaskInfo
	{
		private string sectNo;
		private string sectName;
		private string sectCode;
		private string sessionCode;
		/// <summary>
		/// Starts at CompBillDeclare rather than the enum's zero member AccountApproved, so a
		/// freshly built instance reports that task.
		/// </summary>
		private PayTask payTask = PayTask.CompBillDeclare;
		private int taskNum = 0;

		public string SectNo //廿载晌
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
		
		public string SectName //廿载
		{
			get
			{
				return sectName;
			}
			set
			{
				sectName = value;
			}
		}
		
		public string SectCode //廿载镜
		{
			get
			{
				return sectCode;
			}
			set
			{
				sectCode = value;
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
 
		public PayTask PayTask //缴瓜锯砑讹
		{
			get
			{
				return payTask;
			}
			set
			{
				payTask = value;
			}
		}
		
		/// <summary>
		/// A plain int with no range check; it starts at 0 when never set.
		/// </summary>
		public int TaskNum //缴瓜锯
		{
			get
			{
				return taskNum;
			}
			set
			{
				taskNum = value;
			}
		}
	}
}
