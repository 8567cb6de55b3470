/*
 * Base classes for tutorial overlays: a guide view and its paired tip view, each passing
 * onUIComlete to createUIAsync on the HitBall package's Guide layer. The guide stores its tip and,
 * on GUIDE_DONE, disposes the tip and then itself.
 */
using FairyGUI;
using UnityEngine;

namespace HitBall
{
    public class GuideBaseUI : BaseSprite
    {
        protected BaseSprite tip;
        
        protected GuideBaseUI(string uiName) {
            createUIAsync("HitBall", uiName, this.onUIComlete, false, "Guide", true);
        }

        public virtual void onUIComlete() {
            AddEventListener("GUIDE_DONE", hide);
        }

        protected virtual void hide(object o) {
            tip?.Dispose();
            Dispose();
        }
    }

    /// <summary>
    /// The tip is typed by its guide, so subclasses can read the guide's op graph through guideUI
    /// without casting.
    /// </summary>
    public class GuideBaseUITip<T>:BaseSprite where T:GuideBaseUI
    {
        protected T guideUI;
        protected GuideBaseUITip(string uiName, T guideUI)
        {
            this.guideUI = guideUI;
            createUIAsync("HitBall", uiName, this.onUIComlete, false, "Guide", true);
        }

        public virtual void onUIComlete()
        {

        }

        protected virtual void hide(object o)
        {
            Dispose();
        }

    }
}
