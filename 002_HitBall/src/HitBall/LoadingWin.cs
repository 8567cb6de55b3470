/*
 * Loading window whose progress bar shows a fraction of its max and never drops below 10%.
 */
using FairyGUI;
using UnityEngine;

namespace HitBall
{
    public class LoadingWin : BaseWindow
    {
        const float minProgressRate = 0.1f;
        GProgressBar progress;
        public LoadingWin()
        {
            createUI("HitBall", "LoadingWinUI", onUIComlete, true);
        }

        public void onUIComlete()
        {
            progress = GetChild("progress").asProgress;
            Set(0);
        }

        public void Set(float percent)
        {
            // Set(0.05) is raised to 0.1, so with max 100 the bar shows 10; progress must already
            // have been assigned by onUIComlete.
            if (percent < minProgressRate) {
               percent = minProgressRate;
            }
            progress.value = percent * progress.max;
        }
    }

}
