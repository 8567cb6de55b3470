/*
 * Buff button that shows the buff's multiplier and opens SpeedWin on click. Once a second it
 * copies buff.GetProgress() into a 0-1 bar, showing the bar and replaying the turn transition only
 * while progress is above zero.
 */
using FairyGUI;

namespace HitBall {
	public class MainUI_BtnBuffZengYi : BaseComponent {
		private ItemBuffZengYi buff = ItemBuffZengYi.inst;
		private GButton btn;
		private GProgressBar progress;

		public MainUI_BtnBuffZengYi(GObject obj) : base(obj) {
			GetChild("title").text = "x" + buff.rateZengYi;
			progress = GetChild("progress").asProgress;
			progress.max = 1;
			btn = comp.asButton;
			btn.onClick.Set(() => {new SpeedWin(); });

			doLoopBegin(1, refresh);
		}

		private void refresh(object _data = null) {
			progress.value = buff.GetProgress();
			progress.visible = progress.value > 0;
			playAnim();
		}

		private void playAnim() {
			if (progress.visible) {
				Transition trans = GetChild("turn").asCom.GetTransition("turn");
				if (!trans.playing) {
					trans.Play(playAnim);
				}
			}
		}
	}
}
