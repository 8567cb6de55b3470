/*
 * Scrolls a ticker of exchange messages built from the name list in Resources/lucky/names. Two
 * labels move left one pixel every 0.02 seconds. When the leading label has fully left the view,
 * the two swap roles. The old leader then gets a new message, placed 200 pixels after the other
 * label and never starting inside the view.
 */
using FairyGUI;
using System.Collections.Generic;
using UnityEngine;

namespace HitBall
{
    public class SuperLuckyZhongjiang : BaseComponent
    {
        GTextField info1, info2;
        GTextField infoLeft, infoRight;
        const int DISTANCE = 200;

        int nameIndex = 0;
        /// <summary>
        /// 按水果机模式循环记录
        /// </summary>
        List<string> names = new List<string>();
        SuperLuckyItemType[] itemTypes = new SuperLuckyItemType[]
        {
            SuperLuckyItemType.iPhone11Shards, SuperLuckyItemType.HuaweiP30proShards
        };

        public SuperLuckyZhongjiang(GObject obj) : base(obj)
        {
            string[] strs = Resources.Load<TextAsset>("lucky/names").text.Split(',');
            foreach (var str in strs)
            {
                // Strips quotes and whitespace around each comma-separated entry.
                names.Add(str.Trim('\"', ' ', '\t', '\n', '\r'));
            }
            info1 = GetChild("info1").asTextField;
            info1.text = "";
            info2 = GetChild("info2").asTextField;
            info2.text = "";
            
            infoLeft = info1;
            infoRight = info2;
            newInfo(infoLeft);
            newInfo(infoRight, infoLeft);
            doLoopBegin(0.02f, move);
        }

        private void newInfo(GTextField info, GTextField follow = null)
        {
            // Each message names a randomly chosen phone type.
            SuperLuckyItemType itemType = itemTypes[Random.Range(0, itemTypes.Length)];
            info.text = string.Format("用户{0}成功兑换{1}", names[nameIndex], SuperLuckyItem.Name(itemType));
            // Names are used in order and wrap back to the start.
            ++nameIndex;
            if (nameIndex >= names.Count)
            {
                nameIndex = 0;
            }
            if (follow != null)
            {
                info.x = follow.x + follow.width + DISTANCE;
            }
            // Keeps a new label at or beyond the right edge, so it scrolls in from outside.
            if (info.x < comp.width)
            {
                info.x = comp.width;
            }
        }

        void move()
        {
            --infoLeft.x;
            --infoRight.x;
            // Example: a label 300 wide is recycled once its x drops below -300.
            if (infoLeft.x < -infoLeft.width)
            {
                GTextField t = infoLeft;
                infoLeft = infoRight;
                infoRight = t;
                newInfo(infoRight, infoLeft);
            }
        }
    }
}
