/*
 * Animates a copy of an icon flying from a clicked bottle into a lab bottle's icon, then plays a
 * burst effect there. The constructor copies the target loader's fill, url and size into a new
 * loader and places it at the bottle's center. It then tweens x and y separately over one second.
 * The end of the y tween hides the copy and starts showEffect, and Dispose kills any tween still
 * running.
 */
using FairyGUI;
using RS;
using UnityEngine;

namespace HitBall
{
    public class LabTaskGetAwardAnim : BaseComponent
	{
		GTweener tx;
        GTweener ty;
		float duration = 1f;
        public LabTaskGetAwardAnim(GComponent labBottle, LabTaskAwardInfo info)
        {
			GLoader labIcon = GetChild(labBottle, "icon").asLoader;
			GLoader icon = new GLoader();
			labBottle.AddChild(icon);
			icon.fill = labIcon.fill;
			icon.url = labIcon.url;
			icon.size = labIcon.size;
			// The bottle's center goes to global space through its parent and then into the icon's
			// parent space. Subtracting half the size centers the copy on that point.
			icon.xy = icon.parent.GlobalToLocal(info.bottle.parent.LocalToGlobal(info.bottle.xy + info.bottle.size / 2)) - icon.size / 2;
			// x eases with BackIn while y moves linearly, so the path curves. Each tween field is
			// cleared on completion, so Dispose only kills live tweens.
			tx = icon.TweenMoveX(labIcon.x, duration).SetEase(EaseType.BackIn).OnComplete(() => {
                tx = null;
			}); 
			ty = icon.TweenMoveY(labIcon.y, duration).SetEase(EaseType.Linear).OnComplete(() => {
				ty = null;
                icon.visible = false;
                showEffect(labIcon);
			});
        }

        void showEffect(GObject labIcon)
        {
            GameCtrl.PlayShortSound("Sound_diamondUp");

			GGraph effect = new GGraph();
			labIcon.parent.AddChild(effect);
			effect.size = Vector2.zero;
			effect.SetPivot(.5f, .5f);
			// A zero-size graph with a centered pivot placed at the icon's center anchors the
			// effect there.
			effect.xy = labIcon.xy + labIcon.size / 2;
			GameCtrl.inst.GetEffectPrefab("Effect_currencyUp_1", (GameObject prefab) =>
            {
                GameObject obj = GameObject.Instantiate(prefab);
                obj.transform.localPosition = new Vector3(0, 0, 1000);
				obj.transform.localScale = Vector3.one * 120;
                effect.displayObject.Dispose();
                effect.SetNativeObject(new GoWrapper(obj));
            });
        }

        public override void Dispose()
        {
            // Kill(false) stops a tween without completing it, so its OnComplete does not run
            // after disposal.
            if (tx != null) tx.Kill(false);
            if (ty != null) ty.Kill(false);
            base.Dispose();
        }
    }

	/// <summary>
	/// Carried with LAB_TASK_GET_AWARD events: the object the reward starts from and the task key.
	/// The free energy bottle sends an empty key.
	/// </summary>
	public class LabTaskAwardInfo
	{
		public GObject bottle;
		public string key;
		public LabTaskAwardInfo(GObject bottle, string key)
		{
			this.bottle = bottle;
			this.key = key;
		}
	}
}
