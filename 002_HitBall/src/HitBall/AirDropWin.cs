/*
 * Shows a reward window that rolls one random item when its UI loads and lets the player claim it
 * by watching a rewarded video or by paying diamonds through a buy button that starts hidden.
 * createUI loads the package and calls onUIComlete, which wires the buttons, runs showItem (whose
 * randomItem call fills itemType, priceDiamond and itemName) and then attaches the video button.
 * Both claim paths end in doGetItem, which grants the item through a CongratulationWin and charges
 * diamonds only when a price is passed. It then notifies PlayerCashTask and closes the window.
 */
using FairyGUI;
using UnityEngine;

namespace HitBall{
    public class AirDropWin: BaseWindow{
        /// <summary>
        /// Video button wrapper; it reports readiness to onAdReady and completion to onAdPlayed.
        /// </summary>
        private AD_VideoButtion           ad;
        /// <summary>
        /// itemType, priceDiamond and itemName are set together by randomItem; doGetItem reads
        /// itemType and onClickBuy reads priceDiamond, so the three must stay in step.
        /// </summary>
        private CongratulationItemType itemType;
        private uint                   priceDiamond;
        private string                 itemName;
        private GTextField             tip;
        private GButton                btnBuy;

        public AirDropWin(){
            createUI("HitBall", "AirDropWinUI", onUIComlete);
        }
        
        ////////////////////////////////////////////////////////////

        public void onUIComlete(){
            GetChild(mainView, "btnBack").onClick.Set((Close));

            tip           = GetChild("tip").asTextField;
            btnBuy        = GetChild("btnBuy").asButton;
            btnBuy.onClick.Set(onClickBuy);
            btnBuy.visible   = false;
            // With btnBuy hidden, btnPlay is raised by btnBuy's height; this shift runs once per
            // window, on UI load.
            GetChild("btnPlay").y -= btnBuy.height;
            // The roll is made before the video button is attached, so itemType is already set by
            // the time a video can finish.
            showItem();

            // If no video is ready, onAdReady closes the window at once.
            ad = AddComp(new AD_VideoButtion(GetChild("btnPlay"), "buff_mfzs", onAdPlayed, onAdReady));
        }

        private void showItem(){
            randomItem();
            btnBuy.title     = priceDiamond.ToString();
            // Buy is enabled only when the player's diamonds are not below the rolled price.
            btnBuy.enabled = !PlayerData.me.diamond.LitterThan(priceDiamond);
            tip.text         = itemName;
            // The controller page is chosen by the enum's integer value, so the page order in the
            // UI must match CongratulationItemType.
            comp.GetController("itemType").selectedIndex = (int) itemType;
            var effect = GetChild("effect").asGraph;
            // The prefab arrives through a callback; the placeholder graph's display object is
            // then disposed and replaced by a wrapped instance at z 1000, scaled by 160.
            GameCtrl.inst.GetEffectPrefab("Effect_congratulation", (prefab) => {
                var gameObj = Object.Instantiate(prefab);
                gameObj.transform.localPosition = new Vector3(0, 0, 1000);
                gameObj.transform.localScale = Vector3.one * 160;
                effect.displayObject.Dispose();
                effect.SetNativeObject(new GoWrapper(gameObj));
            });
        }

        private void randomItem(){
            // Roll is in [0,100]: up to 40 gives the ShouYi buff for 10 diamonds, above 40 up to
            // 80 the ZengYi buff for 5, and above 80 four tanks for 5; e.g. 57.3 fails 57.3 ≤ 40,
            // passes 57.3 ≤ 80 and yields ZengYi.
            var roll = Random.Range(0f, 100f);
            var per1 = 40f;
            if(roll <= per1){
                priceDiamond = 10;
                itemName     = ItemBuffShouYi.inst.name;
                itemType     = CongratulationItemType.ITEM_SHOUYI;
                return;
            }

            var per2 = per1 + 40f;
            if(roll <= per2){
                priceDiamond = 5;
                itemName     = ItemBuffZengYi.inst.name;
                itemType     = CongratulationItemType.ITEM_ZENGYI;
                return;
            }

            priceDiamond = 5;
            // The display name formats the localized string with 4, the same count getTank adds.
            itemName     = string.Format(GameStrings.Get("tanksAmount"), 4);
            itemType     = CongratulationItemType.TANK;
        }

        private void onClickBuy(){
            GameTJ.CustomEvent("tap_buff_diamond");
            // Passing the price makes doGetItem deduct diamonds; the video path uses the default 0
            // and charges nothing.
            doGetItem(priceDiamond);
        }

        private void onAdReady(bool isReady){
            if(!isReady){
                CloseImmediate();
            }
        }

        private void onAdPlayed(bool isFinished){
            // A video closed before finishing grants nothing and leaves the window open.
            if(!isFinished){
                return;
            }

            doGetItem();
        }

        private void doGetItem(uint priceDiam = 0){
            switch(itemType){
            case CongratulationItemType.ITEM_SHOUYI:
                getShouYi();
                break;
            case CongratulationItemType.ITEM_ZENGYI:
                getZengYi();
                break;
            case CongratulationItemType.TANK:
                getTank();
                break;
            default:
                // An unmatched type returns before charging, notifying or closing.
                return;
            }

            // Diamonds are deducted only after the item has been granted.
            if(priceDiam > 0){
                PlayerData.me.DelDiamond(priceDiam);
            }

            PlayerCashTask.inst.DoAirDrop();
            Close();
        }

        private void getDiamond(){
            var amount = 100ul;
            new CongratulationWin(CongratulationItemType.DIAMOND, amount);
            PlayerData.me.AddDiamond(100ul);
        }

        private void getShouYi(){
            new CongratulationWin(CongratulationItemType.ITEM_SHOUYI, 5);
            ItemBuffShouYi.inst.actived = true;
        }

        private void getZengYi(){
            new CongratulationWin(CongratulationItemType.ITEM_ZENGYI, 2);
            ItemBuffZengYi.inst.actived = true;
        }

        private void get24Hour(){
            var gold = PlayerData.me.CalcTimeItemGold(2);
            new CongratulationWin(CongratulationItemType.GOLD, gold);
            PlayerData.me.AddGold(gold);
        }

        private void get48Hour(){
            var gold = PlayerData.me.CalcTimeItemGold(3);
            new CongratulationWin(CongratulationItemType.GOLD, gold);
            PlayerData.me.AddGold(gold);
        }

        private void getTank(){
            var count     = 4ul;
            // The level is one above the level-1 random tank configured for the player's highest
            // unlocked tank; all four copies use that level and are added in the GoldBoxed state.
            var randLevel = DataConfig.GetRandomTank(PlayerData.me.unlockTankId).randomTank_level_1 + 1;
            var tank      = DataConfig.GetTank(randLevel);
            new CongratulationWin(CongratulationItemType.TANK, count);
            for(uint i = 0; i < count; ++i){
                PlayerData.me.AddTank(randLevel, TankState.GoldBoxed);
            }
        }
    }
}
