/*
 * Opens the lucky-draw window and builds it from the wheel, the scrolling exchange ticker, the
 * remaining-chances label and two shard exchange panels. After each draw, the wheel's completion
 * callback refreshes the label and both panels, since they read SuperLuckyData only when
 * refreshed.
 */
using UnityEngine;

namespace HitBall
{
    public class SuperLuckyWin : BaseWindow
    {
        SuperLuckyLeftTimes leftTimes;
        SuperLuckyDuihuan duihuan1, duihuan2;
        public SuperLuckyWin()
        {
            createUI_Top("HitBall", "SuperLuckyWinUI", onUIComlete);
        }

        public void onUIComlete()
        {
            GetChild("btnClose").onClick.Set(Close);
            var lucky = GetChild("lucky").asCom;
            AddComp<SuperLuckyChoujiang>(new SuperLuckyChoujiang(lucky.GetChild("choujiang"), onChoujiangDone));
            AddComp<SuperLuckyZhongjiang>(new SuperLuckyZhongjiang(lucky.GetChild("zhongjiang")));
            leftTimes = AddComp<SuperLuckyLeftTimes>(new SuperLuckyLeftTimes(lucky.GetChild("leftTimes")));
            // duihuan1 shows Huawei shards and duihuan2 shows iPhone shards.
            duihuan1 = AddComp<SuperLuckyDuihuan>(new SuperLuckyDuihuan(lucky.GetChild("duihuan1"), SuperLuckyItemType.HuaweiP30proShards));
            duihuan2 = AddComp<SuperLuckyDuihuan>(new SuperLuckyDuihuan(lucky.GetChild("duihuan2"), SuperLuckyItemType.iPhone11Shards));
        }

        private void onChoujiangDone ()
        {
            leftTimes.Refresh();
            duihuan1.Refresh();
            duihuan2.Refresh();
        }
    }
}
