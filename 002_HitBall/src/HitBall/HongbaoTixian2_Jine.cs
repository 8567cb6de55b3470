/*
 * Builds the row of withdrawal tier buttons from at most the first four entries of
 * HongbaoData.tixianConfigs, and keeps at most one button selected. Each button carries its
 * TixianConfigActivity in data, which currConfig reads back for the withdrawal window; completed
 * tiers refuse selection.
 */
using FairyGUI;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HitBall
{
    public class HongbaoTixian2_Jine : BaseComponent
    {
        private GList amountList;

        private List<GButton> items = new List<GButton>();

        private float currJine;

        /// <summary>
        /// Returns the config of the selected button, or null when nothing is selected.
        /// </summary>
        public TixianConfigActivity currConfig
        {
            get
            {
                return items.Find(v => v.selected)?.data as TixianConfigActivity;
            }
        }

        public HongbaoTixian2_Jine(GObject obj) : base(obj)
        {
            amountList = GetChild("amountList").asList;
            int count = Mathf.Min(4, HongbaoData.tixianConfigs.Count);
            amountList.RemoveChildrenToPool();
            items.Clear();
            // xWidth is the width of one column when three fit side by side. Example: list width
            // 600 and gap 15 give (600 - 30) / 3 = 190.
            float xWidth = (amountList.width - amountList.columnGap * (3 - 1)) / 3f;
            // With four tiers, type-1 tiers keep xWidth and the others share the rest: (600 - 190)
            // / 3 - 15 ≈ 121.7. With exactly one type-1 tier, 190 + 3 × 121.7 + 3 × 15 fills the
            // 600.
            float width = count <= 3 ? xWidth : (amountList.width - xWidth) / (count - 1) - amountList.columnGap;
            for (int i = 0; i < count; i++)
            {
                GButton item = amountList.AddItemFromPool() as GButton;
                TixianConfigActivity conf = HongbaoData.tixianConfigs[i];
                // Only the one-time tier (type 1) shows a mark naming the required tank level.
                item.GetChild("mark").visible = conf.type == 1;
                item.GetChild("mark").text = conf.type == 1 ? string.Format("{0}级坦克", HongbaoData.UnlockTankId) : "";
                item.title = conf.amount + "元";
                item.data = conf;
                item.onClick.Set(onSelectChanged);
                item.width = conf.type == 1 ? xWidth : width;
                items.Add(item);
            }
            // Preselects the first tier that is not complete; if every tier is complete, none is.
            GButton first = items.Find(v => !(v.data as TixianConfigActivity).isComplete);
            if (first != null)
                first.selected = true;
        }

        private void onSelectChanged(EventContext context)
        {
            GButton button = context.sender as GButton;
            // Clicking a completed tier shows a tip and clears the selection the click just set.
            if((button.data as TixianConfigActivity).isComplete)
            {
                new TipFloatWin("已不可再提现", 1f);
                button.selected = false;
            }
            else 
            {
                // Clearing every other button enforces single selection.
                foreach (GButton item in items)
                {
                    item.selected = item == button;
                }
            }
        }
    }
}
