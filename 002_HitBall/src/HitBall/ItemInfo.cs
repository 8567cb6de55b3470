/*
 * Holds one shop item's data: id, name, icon, a gold price and a diamond price with a flag for
 * each, an extra value, and a handler that receives the item.
 */
using FairyGUI;
using UnityEngine;

namespace HitBall
{
    internal class ItemInfo
    {
		public Callback<ItemInfo> handler;
        public int id;
        public string name;
        public string urlIcon;
        public LargeNum buyGold;
        public ulong buyDiamond;
        public bool buyUseGold;
        public bool buyUseDiamond;
        public ulong data;
	}
}
