using FairyGUI;
using System.Collections.Generic;
using UnityEngine;

namespace HitBall
{
    public class TanksWin : BaseWindow
    {
        private PlayerPaoDan.Info info;
        Controller opt;
        List<float> animPosY = new List<float>();
        List<float> animTimes = new List<float>();

        public TanksWin(PlayerPaoDan.Info info = null)
        {
            this.info = info;
            this.createUI("HitBall", "TanksWinUI", onUIComlete);
        }
        
        public void onUIComlete()
        {
            this.GetChild(this.mainView, "btnBack").onClick.Set(Close);

            this.AddComp(new TanksWin_Tank(this.GetChild("tank")));
            this.AddComp(new TanksWin_PaoDan(this.GetChild("paodan"), info));

            this.opt = this.comp.GetController("opt");
            this.opt.onChanged.Set(() =>
            {
                GameData.SetInt("TanksWin_opt", opt.selectedIndex);
            });
            
            opt.selectedIndex = info != null ? 1 : GameData.GetInt("TanksWin_opt", 0);
        }

        public override void OnShown()
        {
            animPosY.Add(view.y);
            animTimes.Add(0.2f);
            animPosY.Add(view.y - view.height * 0.1f);
            animTimes.Add(0.07f);
            animPosY.Add(view.y - view.height * 0.05f);
            animTimes.Add(0.05f);
            animPosY.Add(view.y);
            animTimes.Add(0.1f);
            view.y = -view.height;
            doShowAinim(0);
        }
        
        private void doShowAinim(int index)
        {
            if (index >= 0 && index < animPosY.Count)
                view.TweenMoveY(animPosY[index], animTimes[index]).SetEase(EaseType.Linear).OnComplete(()=> {
                    doShowAinim(index + 1);
                });
        }
    }

    public class TanksWin_PaoDan : BaseComponent
    {
        private GList list;
        private PlayerPaoDan PaoDan;
        private AD_VideoButtion ad;
        private GObject btnLeft;
        private GObject btnRight;
        private GObject name;
        private Controller state;
        private GTextField desc;
        private GRichTextField jiesuo;
        private int currentId;

        public TanksWin_PaoDan(GObject obj, PlayerPaoDan.Info info) : base(obj)
        {
            this.PaoDan = PlayerPaoDan.inst;

            this.btnLeft = this.GetChild("btnLeft");
            this.btnRight = this.GetChild("btnRight");
            this.btnLeft.onClick.Set(onClickLeft);
            this.btnRight.onClick.Set(onClickRight);
            this.GetChild("btnUse").onClick.Set(onClickUse);
            this.GetChild("btnUnlock").onClick.Set(onClickUnlock);
            this.ad = AddComp(new AD_VideoButtion(this.GetChild("btnPlay"), "box_mfzs", onAdPlayed));
#if !UNITY_EDITOR && UNITY_ANDROID
            this.ad.AutoRefresh();
#endif
            this.name = this.GetChild("name");
            this.state = this.comp.GetController("state");
            this.list = this.GetChild("list").asList;
            this.jiesuo = this.GetChild("jiesuo").asRichTextField;
            this.desc = this.GetChild("desc").asTextField;
            this.name.text = "";
            this.list.SetVirtual();
            this.list.itemRenderer = renderItem;
            this.list.numItems = PaoDan.infos.Count + 2;

            var index = (info == null ? getDefaultId() : info.id) - 1;
            if (index >= 0 && index < DataConfig.AMMO_COUNT)
            {
                this.list.ScrollToView(index, false);
            }

            this.list.scrollPane.onScroll.Add(doEffect);
            doEffect();
        }
        
        private int getDefaultId()
        {
            List<int> newArr = new List<int>();
            List<int> unlockedArr = new List<int>();
            foreach (var info in PaoDan.infos)
            {
                if (!info.isLocked)
                    unlockedArr.Add(info.id);
                if (info.isLocked && PaoDan.usingPaoDanId_AD != info.id)
                    newArr.Add(info.id);
            }
            if (newArr.Count > 0)
                return newArr[UnityEngine.Random.Range(0, newArr.Count)];
            if (unlockedArr.Count > 0)
                return unlockedArr[unlockedArr.Count - 1];
            return 1;
        }
        
        private int getUsingId()
        {
            if (PaoDan.usingPaoDanId_AD <= 0)
                return PaoDan.usingPaoDanId;
            else
                return PaoDan.usingPaoDanId_AD;
        }

        private void onClickRight()
        {
            var index = this.list.GetFirstChildInView();
            if (index + 1 < this.list.numItems)
                this.list.ScrollToView(index + 1, true);
        }

        private void onClickLeft()
        {
            var index = this.list.GetFirstChildInView();
            if (index > 0)
                this.list.ScrollToView(index - 1, true);
        }

        private void onClickUse()
        {
            PaoDan.usingPaoDanId_AD = -1;
            if (currentId > 0 && currentId <= DataConfig.AMMO_COUNT)
                PaoDan.usingPaoDanId = currentId;

            showPaoDan();
        }

        private void onClickUnlock()
        {
            var info = PaoDan.GetInfo(currentId);
            PaoDan.DoUnlock(currentId);
            PlayerData.me.DelDiamond(info.paoDan.unlock_need_diamond);
            PaoDan.usingPaoDanId_AD = -1;
            PaoDan.usingPaoDanId = currentId;
            
            showPaoDan();
        }

        private void onAdPlayed(bool isFinished)
        {
            if (!isFinished) return;

            if (currentId > 0 && currentId <= DataConfig.AMMO_COUNT)
                PaoDan.usingPaoDanId_AD = currentId;
            
            showPaoDan();
        }
        
        private void showPaoDan()
        {
            var index = this.list.GetFirstChildInView();
            this.btnLeft.visible = index > 0;
            this.btnRight.visible = index + 1 < this.PaoDan.infos.Count;
            if (index >= 0 && index < this.PaoDan.infos.Count)
            {
                var info = this.PaoDan.infos[index];
                currentId = info.id;
                this.name.text = info.paoDan.name;
                this.desc.text = info.paoDan.desc;
                if (info.paoDan.unlock_need_diamond > 0)
                {
                    this.jiesuo.text = string.Format( GameStrings.Get("fmtAmmoUnlockNeedDiammond"), HitBallUI.UI_ItemUrl("diamond"), info.paoDan.unlock_need_diamond, info.paoDan.unlock_need_chapter, info.paoDan.unlock_need_tankLevel);
                }
                else
                {
                    this.jiesuo.text = string.Format(GameStrings.Get("fmtAmmoUnlockNone"));
                }
                state.selectedIndex = 0;

                int usingId = this.getUsingId();
                if (info.id == usingId)
                {
                    state.selectedIndex = 1;
                    return;
                }

                if (info.isLocked)
                {
                    if (PlayerPaoDan.inst.IsCanUnlock(info))
                    {
                        state.selectedIndex = 2;
                    }
                    else
                    {
                        state.selectedIndex = 3;
                    }
                    return;
                }

                state.selectedIndex = 0;
            }
        }
        
        private void renderItem(int index, GObject item)
        {
            var item_PaodaIcon = this.GetChild(item, "paodan").asLoader;

            string url = null;
            if (index > 0 && index <= PaoDan.infos.Count)
                url = HitBallUI.UI_ItemUrl(PaoDan.infos[index - 1].paoDan.icon);

            item_PaodaIcon.icon = url;
        }
        
        private void doEffect()
        {

            float mx = list.scrollPane.posX + list.viewWidth / 2;

            int cnt = list.numChildren;
            for (int i = 0; i < cnt; i++)
            {
                GObject obj = list.GetChildAt(i);
                float dist = Mathf.Abs(mx - obj.x - obj.width / 2);
                if (dist > obj.width)
                {
                    obj.SetScale(1, 1);
                }
                else
                {
                    float ss = 1 + (1 - dist / obj.width) * 1;
                    obj.SetScale(ss, ss);
                }
            }
            this.showPaoDan();
        }
    }

    public class TanksWin_Tank : BaseComponent
    {
        private List<DOTank> tanks = new List<DOTank>();
        private GList list;
        int currentTankID;
        private GObject btnLeft;
        private GObject btnRight;
        GObject name;
        Controller state;
        GProgressBar power;
        private AD_VideoButtion ad;

        public TanksWin_Tank(GObject obj) : base(obj)
        {
            this.btnLeft = this.GetChild("btnLeft");
            this.btnRight = this.GetChild("btnRight");
            this.btnLeft.onClick.Set(onClickLeft);
            this.btnRight.onClick.Set(onClickRight);
            this.GetChild("btnUse").onClick.Set(onClickUse);
            ad = AddComp(new AD_VideoButtion(this.GetChild("btnPlay"), "skin", onAdPlayed));
#if !UNITY_EDITOR && UNITY_ANDROID
            this.ad.AutoRefresh();
#endif
            this.name = GetChild("name");
            state = this.comp.GetController("state");
            this.power = this.GetChild("power").asProgress;
            this.list = this.GetChild("list").asList;
            this.name.text = "";
            this.power.value = 0;
            for (int i = 1; i <= DataConfig.TANK_COUNT; i++)
                tanks.Add(DataConfig.GetTank(i));
            this.list.SetVirtual();
            this.list.itemRenderer = renderTank;
            this.list.numItems = this.tanks.Count + 2;

            var index = this.getDefaultTankId() - 1;
            if (index >= 0 && index < DataConfig.TANK_COUNT)
            {
                this.list.ScrollToView(index, false);
            }

            this.list.scrollPane.onScroll.Add(doEffect);
            doEffect();
        }
        
        private int getDefaultTankId()
        {
            var nextTankIds = new List<int>();
            for (int i = 1; i <= 2; i++)
            {
                var unlockId = PlayerData.me.unlockTankId + i;
                if (unlockId == PlayerData.me.usingTankId_AD) continue;
                if (unlockId > DataConfig.TANK_COUNT || unlockId <= 0) continue;
                nextTankIds.Add(unlockId);
            }    
            if (nextTankIds.Count < 1)
                return PlayerData.me.unlockTankId;
            return nextTankIds[UnityEngine.Random.Range(0, nextTankIds.Count)];
        }

        private int getUsingTankId()
        {
            return Mathf.Max(PlayerData.me.usingTankId_AD, PlayerData.me.usingTankId);
        }

        private void onClickRight()
        {
            var index = this.list.GetFirstChildInView();
            if (index + 1 < this.list.numItems)
                this.list.ScrollToView(index + 1, true);
        }

        private void onClickLeft()
        {
            var index = this.list.GetFirstChildInView();
            if (index > 0)
                this.list.ScrollToView(index - 1, true);
        }

        private void onClickUse()
        {
            PlayerData.me.ClearUsingTankId_AD();
            if (currentTankID > 0 && currentTankID <= DataConfig.TANK_COUNT)
                PlayerData.me.usingTankId = currentTankID;
            showTank();
        }

        private void onAdPlayed(bool isFinished)
        {
            if (!isFinished) return;
            
            if (currentTankID > 0 && currentTankID <= DataConfig.TANK_COUNT)
                PlayerData.me.usingTankId_AD = currentTankID;
            showTank();
        }

        private void showTank()
        {
            var index = this.list.GetFirstChildInView();
            this.btnLeft.visible = index > 0;
            this.btnRight.visible = index + 1 < DataConfig.TANK_COUNT;
            if (index >= 0 && index < DataConfig.TANK_COUNT)
            {
                var info = tanks[index];
                currentTankID = info.id;
                this.name.text = info.name;
                this.power.value = DataConfig.GetTankPower(info.id);
                state.selectedIndex = 0;

                var usingTankId = this.getUsingTankId();
                if (info.id == usingTankId)
                {
                    state.selectedIndex = 1;
                    return;
                }

                if (info.id > PlayerData.me.unlockTankId + 2)
                {
                    state.selectedIndex = 2;
                    return;
                }

                if (info.id <= PlayerData.me.unlockTankId)
                {
                    state.selectedIndex = 0;
                    return;
                }

                state.selectedIndex = 3;
            }
        }

        private void renderTank(int index, GObject item)
        {
            var item_Icon = this.GetChild(item, "tank").asLoader;

            string url = null;
            if (index > 0 && index <= this.tanks.Count)
            {
                var tank = this.tanks[index - 1];
                url = tank == null ? null : HitBallUI.UI_ItemUrl(tank.icon);

                item.asCom.GetController("tankHide").selectedIndex = tank.id > PlayerData.me.unlockTankId + 2 ? 1 : 0;
            }
            item_Icon.icon = url;
        }

        private void doEffect()
        {

            float mx = list.scrollPane.posX + list.viewWidth / 2;

            int cnt = list.numChildren;
            for (int i = 0; i < cnt; i++)
            {
                GObject obj = list.GetChildAt(i);
                float dist = Mathf.Abs(mx - obj.x - obj.width / 2);
                if (dist > obj.width)
                {
                    obj.SetScale(1, 1);
                }
                else
                {
                    float ss = 1 + (1 - dist / obj.width) * 1;
                    obj.SetScale(ss, ss);
                }
            }
            this.showTank();
        }
    }
}
