/*
 * Shows one shard total in the lucky-draw window and handles its exchange button. The item is the
 * live object from SuperLuckyData, so Refresh shows amounts added by later draws. While fewer than
 * DUIHUAN_CHARDS shards are held, the exchange click shows a tip and returns.
 */
using FairyGUI;

namespace HitBall
{
    public class SuperLuckyDuihuan : BaseComponent
    {
        GTextField title;
        SuperLuckyItem item;
        public SuperLuckyDuihuan(GObject obj, SuperLuckyItemType itemType) : base(obj)
        {
            item = SuperLuckyData.inst.GetItem(itemType);
            // Controller page 0 is for iPhone shards and page 1 for the other type.
            comp.GetController("type").selectedIndex = itemType == SuperLuckyItemType.iPhone11Shards ? 0 : 1;
            title = GetChild("title").asTextField;
            GetChild("btnDuihuan").onClick.Set(onClickDuihuan);
            Refresh();
        }

        public void Refresh()
        {
            title.text = item.desc;
        }

        void onClickDuihuan()
        {
            if (item.amount < SuperLuckyData.DUIHUAN_CHARDS)
            {
                new TipFloatWin("碎片不足！", -1f);
                return;
            }
        }
    }
}
