/*
 * Drives the sell slot: the "sell" child is hidden when the slot is used only for effects.
 * PlayAnim plays a sound, shows "+value" during transition t0, clears the text and calls the
 * callback when the transition ends, and loads a sell particle effect into effectSell.
 */
using UnityEngine;
using FairyGUI;

namespace HitBall
{
	public class MainUI_TankSell : BaseComponent
	{
		GTextField num;
		Transition anim;

		GGraph effectSell;

		public MainUI_TankSell(GObject obj, bool forEffect) : base(obj)
		{
			GetChild("sell").visible = !forEffect;

			num = GetChild("num").asTextField;
			anim = comp.GetTransition("t0");

			effectSell = GetChild("effectSell").asGraph;
			effectSell.SetPivot(0.5f, 0);

			SetTankOver(false);
		}

		public void SetTankOver(bool isOver)
		{
			// Index 1 marks a tank hovering over the slot, 0 marks none.
			comp.GetController("tankOver").selectedIndex = isOver ? 1 : 0;
		}

		public void PlayAnim(LargeNum value, Callback callback = null)
		{
			GameCtrl.PlayShortSound("Sound_sellTank");

			num.text = "+" + value.ToShortString();

			anim.Play(() =>
			{
				num.text = "";
				if (callback != null) callback();
			});

			GameCtrl.inst.GetEffectPrefab("Effect_sellTank", prefab =>
			{
				GameObject go = GameObject.Instantiate(prefab);
				go.transform.localPosition = new Vector3(0, 0, 1000);
				go.transform.localScale = Vector3.one * 100;
				effectSell.displayObject.Dispose();
				effectSell.SetNativeObject(new GoWrapper(go));
			});
		}
	}
}
