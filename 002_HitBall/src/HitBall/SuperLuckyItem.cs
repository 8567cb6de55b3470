/*
 * Holds one prize or running total as a type and a float amount, and builds its display name and
 * text.
 */
namespace HitBall
{
    public class SuperLuckyItem
    {
        public SuperLuckyItemType type;
        public float amount;

        public string name
        {
            get
            {
                return Name(type);
            }
        }

        public string desc
        {
            get
            {
                // Shards show the name and amount, e.g. iPhone11 with 0.5 reads iPhone11碎片x0.5,
                // while gold with 80 shows only x80.
                if (type != SuperLuckyItemType.Gold)
                {
                    return string.Format("{0}碎片x{1}", name, amount);
                }
                return "x" + amount;
            }
        }

        public SuperLuckyItem(SuperLuckyItemType _type, float _amount = 0f)
        {
            type = _type;
            amount = _amount;
        }

        public static string Name(SuperLuckyItemType type)
        {
            if (type == SuperLuckyItemType.iPhone11Shards)
            {
                return "iPhone11";
            }
            if (type == SuperLuckyItemType.HuaweiP30proShards)
            {
                return "华为P30pro";
            }
            // Gold has an empty name.
            return "";
        }
    }
}
