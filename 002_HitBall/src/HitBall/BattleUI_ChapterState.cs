/*
 * Shows one chapter marker through transitions: to do (stop), in progress (flashing) and done,
 * using red for the last chapter and green for the others. Each change stops the transition that
 * is playing before starting the new one. isDone is true only after SetDone.
 */
using FairyGUI;

namespace HitBall
{
	public class BattleUI_ChapterState : BaseComponent
	{
		public bool isDone { get; private set; }
		bool isLast;

		Transition shanRed;
		Transition shanGreen;
		Transition stop;
		Transition red;
		Transition green;

		Transition currAnim;

		public BattleUI_ChapterState(GObject obj, bool isLast) : base(obj)
		{
			this.isLast = isLast;

			shanRed = comp.GetTransition("shanRed");
			shanGreen = comp.GetTransition("shanGreen");
			stop = comp.GetTransition("stop");
			red = comp.GetTransition("red");
			green = comp.GetTransition("green");

			stop.Play();
			isDone = false;
		}

		public void SetToDo()
		{
			currAnim?.Stop();
			currAnim = stop;
			currAnim.Play();
			isDone = false;
		}

		public void SetDoing()
		{
			currAnim?.Stop();
			currAnim = isLast ? shanRed : shanGreen;
			currAnim.Play();
			isDone = false;
		}

		public void SetDone()
		{
			currAnim?.Stop();
			currAnim = isLast ? red : green;
			currAnim.Play();
			isDone = true;
		}

		public void LastChapterAnim(GObject obj, Callback callback)
		{
			float duration = 0.5f;

			// Maps this marker's position into obj's parent space, so obj moves and resizes onto
			// the marker in 0.5 s. It then hides, runs the callback and sets the marker flashing.
			var pos = obj.parent.GlobalToLocal(comp.parent.LocalToGlobal(comp.position));
			var size = comp.size;
			obj.TweenMove(pos, duration);
			obj.TweenResize(size, duration).OnComplete(() =>
			{
				obj.visible = false;
				callback?.Invoke();
				SetDoing();
			});
		}
	}
}
