/*
 * Static helpers for buying tanks: price multipliers, checks for a free plane slot and enough
 * currency, and applying gold or diamond purchases. A gold purchase can roll a free-upgrade offer
 * shown through TankUpFreeWin. After an offer appears, the next NO_FREE_UP_IN_TIMES gold purchases
 * skip the roll. That counter is a static field shared by every caller.
 */
using UnityEngine;

namespace HitBall{
    public class BuyTank{
        private const int NO_FREE_UP_IN_TIMES = 5;
        
        /// <summary>
        /// 改变了限购坦克的价格
        /// </summary>
        public static float GetPriceRate(){
            var priceBuff = DataConfig.GetTankPriceBuff(PlayerData.me.tankBuffPriceLevel);
            // A missing buff entry counts as no discount; e.g. a rate of 0.2 yields a multiplier
            // of 0.8.
            var priceRate = priceBuff == null ? 0 : priceBuff.rate;
            priceRate = 1 - priceRate;
            return priceRate;
        }

        public static float GetPriceRateOfTank(DOTank tank, float priceRate){
            if(tank == null){
                return 0;
            }

            var tankBuyCount = PlayerData.me.GetTankBuyCount(tank.id);
            // Price grows geometrically with earlier purchases of the same tank: multiplier 0.8,
            // add_gold 1.1 and 3 buys give 0.8 × 1.1³ ≈ 1.065.
            return priceRate * Mathf.Pow(tank.add_gold, tankBuyCount);
        }
        public static float GetPriceRateOfTank(int tankId, float priceRate){
            return GetPriceRateOfTank(DataConfig.GetTank(tankId), priceRate);
        }

        /// <summary>
        /// 检查是否可以用金币购买坦克
        /// </summary>
        public static bool CheckCanGoldBuy(LargeNum gold){
            // The slot check comes first, so a player with no free plane sees that tip even when
            // also short of currency.
            if(!PlayerData.me.HaveEmptyPlane()){
                new TipFloatWin(GameStrings.NeedMorePlane);
                return false;
            }

            if(PlayerData.me.gold.LitterThan(gold)){
                // Too little gold opens the free-gold flow instead of a tip.
                MainUI_FreeTrial.CheckFreeGold();
                return false;
            }

            return true;
        }

        /// <summary>
        /// 检查是否可以用钻石购买坦克
        /// </summary>
        public static bool CheckCanDiamondBuy(ulong diam){
            if(!PlayerData.me.HaveEmptyPlane()){
                new TipFloatWin(GameStrings.NeedMorePlane);
                return false;
            }

            if(PlayerData.me.diamond.LitterThan(diam)){
                new TipFloatWin(GameStrings.NeedMoreDiamond);
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// 用金币购买坦克
        /// </summary>
        public static void GoldBuy(int tankId, LargeNum gold, bool tipOnSucc){
            var tankBuyed = PlayerData.me.BuyTank(tankId);
            // Neither step checks the balance; CheckCanGoldBuy is where that check happens.
            PlayerData.me.DelGold(gold);
            if(tipOnSucc){
                new TipFloatWin(GameStrings.BuySuccess);
            }

            // While the counter is positive each purchase only decrements it; e.g. after an offer
            // sets it to 5, the next five gold buys skip the roll and the sixth rolls again.
            if(noFreeUpInTimes > 0){
                --noFreeUpInTimes;
                return;
            }
            checkFreeUpTank(tankBuyed, tankId);
        }

        private static void checkFreeUpTank(PlayerTank tankBuyed, int tankId){
            var tankUnlock   = DataConfig.GetTank(PlayerData.me.unlockTankId);
            var maxGoldLevel = Mathf.Max(tankUnlock.unlock_buy_gold_level);
            // The setting is looked up by how far the bought tank sits below the highest gold-buy
            // level; no setting means no offer.
            var setting      = DataConfig.GetTankUpFree(maxGoldLevel - tankId);
            if(setting == null){
                return;
            }

            var rate = setting.gold_buy_levelUpRate;
            // Ids above 10 lower the chance by 0.01, floored at 0.05; e.g. 0.12 becomes 0.11,
            // while 0.055 drops to 0.045 and is raised to 0.05.
            if(tankId > 10){
                rate -= 0.01f;
                if(rate < 0.05f){
                    rate = 0.05f;
                }
            }
            // The offer fires when the roll in [0,1] is at most rate.
            var val = Random.Range(0, 1f);
            if(val > rate){
                return;
            }
            noFreeUpInTimes = NO_FREE_UP_IN_TIMES;
            
            var upgradeTankBuyPrice = DataConfig.GetTank(maxGoldLevel + 1).buy_diamond;
            // The cash value is 80% of the diamond price of the tank one level above maxGoldLevel,
            // truncated to uint and raised to at least 1; e.g. a price of 1 gives 0.8, truncated
            // to 0, then set to 1.
            var upLevelCash = (uint) (upgradeTankBuyPrice * 0.8f);
            if(upLevelCash <= 0){
                upLevelCash = 1;
            }
            // The offer targets tankId plus plus_level; accepting upgrades the same PlayerTank
            // returned by BuyTank above.
            var createWin = new TankUpFreeWin(tankId, tankId + setting.plus_level, upLevelCash, (targetTankId) => {
                MainUI.inst.place.tanks.FreeUpTank(tankBuyed, targetTankId);
            });
        }

        private static int noFreeUpInTimes;
        
        /// <summary>
        /// 用钻石直接购买坦克，没有VIP特权
        /// </summary>
        public static void DiamondBuy(int tankId, ulong diamond){
            // Adds the tank and deducts diamonds with no cooldown or free-upgrade roll.
            PlayerData.me.AddTank(tankId, TankState.Normal);
            PlayerData.me.DelDiamond(diamond);

            new TipFloatWin(GameStrings.BuySuccess);
        }
    }
}
