/*
 * Builds a sprite asynchronously, plays its "t0" transition once, then disposes the sprite and
 * runs onFinish.
 */
using FairyGUI;
using RS;
using UnityEngine;

namespace HitBall
{
	public class LabActivateUI : BaseSprite
	{
		Callback onFinish = null;
		public LabActivateUI(Callback onFinish)
		{
			this.onFinish = onFinish;
			createUIAsync("HitBall", "LabActivateUI", new Callback(onUIComlete), false, "Sprite", true);
		}

		public void onUIComlete()
		{
			view.GetTransition("t0").Play(Close);
		}

		void Close() 
		{
			// The sprite is disposed before onFinish runs.
			Dispose();
			onFinish?.Invoke();
		}
    }
}
