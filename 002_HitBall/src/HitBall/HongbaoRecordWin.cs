/*
 * Lists the player's past withdrawals in a virtual list. If there are none, it switches to an
 * empty-state view.
 */
using DG.Tweening;
using FairyGUI;
using UnityEngine;


namespace HitBall
{
    public class HongbaoRecordWin : BaseWindow
    {
        public HongbaoRecordWin()
        {
            createUI_TopTop("HitBall", "HongbaoRecordWinUI", onUIComlete);
        }

        public void onUIComlete()
        {
            GetChild("btnClose").onClick.Set(Close);
            Controller ctrlNoRecord = comp.GetController("noRecord");
            // Index 0 shows the list and index 1 shows the no-record view. The list is built only
            // when records exist.
            ctrlNoRecord.selectedIndex = HongbaoData.tixianRecords.Count > 0 ? 0 : 1;
            if (ctrlNoRecord.selectedIndex == 0)
            {
                GList list = GetChild("list").asList;
                // In virtual mode only the visible rows exist. itemRenderer refills a reused row
                // for each index as it scrolls into view.
                list.SetVirtual();
                list.itemRenderer += itemRender;
                list.numItems = HongbaoData.tixianRecords.Count;
            }
        }

        /// <summary>
        /// Fills one row with the stored date, amount and description strings. The index matches
        /// the order of HongbaoData.tixianRecords.
        /// </summary>
        void itemRender(int index, GObject item)
        {
            TixianHistory data = HongbaoData.tixianRecords[index];
            GetChild(item, "time").text = data.date;
            GetChild(item, "jine").text = data.amount;
            GetChild(item, "desc").text = data.desc;
        }
    }
}
