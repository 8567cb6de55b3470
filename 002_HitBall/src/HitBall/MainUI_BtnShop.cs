/*
 * Shop button that opens ShopWin on click and, once the Effect_shopButton prefab arrives, swaps
 * its instance into the effect graph, hiding the graph while the old display object is replaced.
 */
using FairyGUI;
using UnityEngine;

namespace HitBall {
	public class MainUI_BtnShop : BaseComponent {
		public MainUI_BtnShop(GObject obj) : base(obj) {
			obj.onClick.Set(onClickMe);
			
			ShowEffect();
		}

		public void onClickMe() {
			new ShopWin();
		}

		private void ShowEffect() {
			GameCtrl.inst.GetEffectPrefab("Effect_shopButton",(GameObject prefab) => {
				GameObject go = GameObject.Instantiate(prefab);
				go.transform.localScale = Vector3.one * 100;
				go.transform.localPosition = Vector3.forward;
				GGraph effect = GetChild("effect").asGraph;
				effect.visible = false;
				effect.displayObject.Dispose();
				effect.SetNativeObject(new GoWrapper(go));
				effect.visible = true;
			});
		}
	}
}
