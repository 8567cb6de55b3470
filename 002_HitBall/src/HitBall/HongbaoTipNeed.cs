/*
 * Computes the cash still needed before a withdrawal is possible and shows that hint only while
 * the amount is positive.
 */
using System;
using UnityEngine;
using FairyGUI;

namespace HitBall
{
	/// <summary>
	/// 提示再领取多少钱就可以提现
	/// </summary>
	public class HongbaoTipNeed : BaseComponent{
		public float cashTixian;


		public HongbaoTipNeed(GObject obj) : base(obj){
			Refresh();
		}

		Callback refresh;

		/// <summary>
		/// The threshold starts at CASHES[0]. An uncompleted special config overrides it, and if
		/// special configs exist but all are complete it becomes CASHES[0] + 5; e.g. if CASHES[0]
		/// is 30, the threshold is 35.
		/// </summary>
		public void Refresh(){
			cashTixian = PlayerCashPoint.CASHES[0];
			float hongbaoConf = HongbaoData.GetSpecialHongbaoConfNotComplete();//获取首次红包现金数
			if(hongbaoConf > 0){
				cashTixian = hongbaoConf;
			}
			else if(HongbaoData.GetSpecialHongbaoConf() > 0){
				cashTixian += 5;
			}

			float cashLeft = cashTixian - PlayerCashPoint.inst.cashTotal;
			GetChild("desc").text = String.Format(GameStrings.Get("fmtTipCashNeeded"), cashLeft);
			SetVisible(cashLeft > 0);
		}
	}
}
