/*
 * Runs the lucky-draw wheel. A spin is free while more than eight chances remain; otherwise it
 * needs a completed rewarded video. startChoujiang picks a weighted slot and tweens the button
 * rotation, while a 0.02-second loop maps the rotation to the highlighted slot. When the tween
 * ends the result blinks, then onChoujiangFinished shows any prize, records the draw in
 * SuperLuckyData, refreshes the state and calls the owner's callback.
 */
using FairyGUI;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HitBall
{
    public class SuperLuckyChoujiang : BaseComponent
    {
        AD_VideoButtion ad;
        Controller ctrlItem, ctrlState;
        Callback onChoujiang;

        GObject btnChoujiang;
        bool isFreeChance = false;

        /// <summary>
        /// 顺时针转， 0为开始U型图标的值
        /// </summary>
        List<SuperLuckyItem> items = new List<SuperLuckyItem>()
        {
            new SuperLuckyItem(SuperLuckyItemType.iPhone11Shards,1),
            new SuperLuckyItem(SuperLuckyItemType.iPhone11Shards,0.5f),
            new SuperLuckyItem(SuperLuckyItemType.Gold,300),
            new SuperLuckyItem(SuperLuckyItemType.Gold,200),
            new SuperLuckyItem(SuperLuckyItemType.HuaweiP30proShards,0.5f),
            new SuperLuckyItem(SuperLuckyItemType.HuaweiP30proShards,1),
            new SuperLuckyItem(SuperLuckyItemType.Gold,80),
            new SuperLuckyItem(SuperLuckyItemType.Gold,0)
        };

        float interval;

        const float intervalMax = 1f;
        const float duration = 3f;
        /// <summary>
        /// Slot chosen by startChoujiang; read by the blink and by onChoujiangFinished.
        /// </summary>
        int targetItemIndex;

        /// <summary>
        /// Counts blink steps in showTargetItem.
        /// </summary>
        int showTimeCount;

        GTweener tw;
        public SuperLuckyChoujiang(GObject obj, Callback onChoujiang) : base(obj)
        {
            this.onChoujiang = onChoujiang;
            btnChoujiang = GetChild("btnChoujiang");
            btnChoujiang.onClick.Set(onClickChoujiang);
            ctrlItem = comp.GetController("item");
            ctrlState = comp.GetController("state");
            refresh();
            ad = AddComp<AD_VideoButtion>(new AD_VideoButtion(null, "activity_video", onAdPlayed));
            ad.AutoRefresh();
        }

        private void onAdPlayed(bool isFinished)
        {
            if(!isFinished)
            {
                return;
            }
            startChoujiang();
        }

        void onClickChoujiang()
        {
            if (isFreeChance)
            {
                startChoujiang();
            }
            else
            {
                if (!ad.isReady)
                {
                    new TipFloatWin(GameStrings.Get("noAdVideo"), -1f);
                }
                else
                {
                    ad.onClickMe();
                }
            }
        }

        private void refresh()
        {
            int chancesLeft = SuperLuckyData.inst.chancesLeft;
            // State 0 allows a spin and state 1 means no chances are left; startChoujiang sets
            // state 2 while spinning.
            ctrlState.selectedIndex =chancesLeft > 0 ? 0 : 1;
            // Page 8 lies outside the eight slot pages 0–7; it is the resting page and the off
            // phase of the blink.
            ctrlItem.selectedIndex = 8;
            // With 10 chances a day and 2 of them free, a spin is free when 10 or 9 chances
            // remain.
            isFreeChance = chancesLeft > (SuperLuckyData.CHANCES_PER_DAY - SuperLuckyData.CHANCES_FREE_PER_DAY);
        }

        void onChangeItemEnd()
        {
            clearTimer(changeItem);
            // Resetting rotation to 0 makes the next tween start from zero again, which keeps 80 +
            // index meaningful.
            btnChoujiang.rotation = 0;
            ctrlItem.selectedIndex = targetItemIndex;
            showTimeCount = 0;
            doOnce(0.3f, showTargetItem);
        }

        void showTargetItem()
        {
            showTimeCount++;
            // Odd counts show page 8 and even counts show the target, so six steps give three
            // blinks ending on the target, followed by a one-second pause.
            ctrlItem.selectedIndex = showTimeCount % 2 == 1 ? 8 : targetItemIndex;
            if (showTimeCount >= 6)
            {
                doOnce(1f, onChoujiangFinished);
            }
            else
            {
                doOnce(0.5f, showTargetItem);
            }
        }

        void onChoujiangFinished()
        {
            SuperLuckyItem item = items[targetItemIndex];
            // The zero-gold slot opens no award window but still uses up a chance.
            if (item.amount > 0)
            {
                new SuperLuckyAwardWin(item);
            }

            SuperLuckyData.inst.DoChouJiang(item);

            refresh();

            onChoujiang?.Invoke();
        }

        void changeItem(object o = null)
        {
            // Each degree moves the highlight to the next slot: a rotation of 83 gives 83 % 8 = 3.
            ctrlItem.selectedIndex = Mathf.RoundToInt(btnChoujiang.rotation) % 8;
        }

        void startChoujiang()
        {
            // Each array holds weights for the eight slots, and the total is computed below rather
            // than assumed. The table is picked by the smaller of the two shard totals.
            int[] poor = { 50, 0, 0, 0, 0, 50, 0, 0 };
            int[] little = { 15, 15, 0, 10, 15, 15, 20, 10 };
            int[] medium = { 8, 8, 8, 40, 8, 8, 20, 10 };
            int[] real = { 3, 3, 28, 40, 3, 3, 10, 10 };
            int[] props = poor;
            float amountA = SuperLuckyData.inst.GetItem(SuperLuckyItemType.iPhone11Shards).amount;
            float amountB = SuperLuckyData.inst.GetItem(SuperLuckyItemType.HuaweiP30proShards).amount;
            float minAmount = Mathf.Min(amountA, amountB);
            // Example: shard totals of 3 and 6 give a minAmount of 3, so the little table is used.
            if (minAmount <= 0)
            {
                props = poor;
            }
            else if (minAmount <= 4)
            {
                props = little;
            }
            else if (minAmount <= 7)
            {
                props = medium;
            }
            else
            {
                props = real;
            }
            // At 9 or more shards of a type, both of that type's slots drop to weight 0.
            if (amountA >= 9)
            {
                props[0] = 0;
                props[1] = 0;
            }
            if (amountB >= 9)
            {
                props[4] = 0;
                props[5] = 0;
            }
            int total = 0;
            foreach (int weight in props)
            {
                total += weight;
            }
            // Example with little: total 100 and a roll of 32 pass the running sums 15, 30 and 30
            // and stop at 40, picking slot 3 (200 gold).
            int getScore = UnityEngine.Random.Range(0, total);
            int weightSum = 0;
            // Index 7 stays chosen if no running sum exceeds the roll.
            targetItemIndex = 7;
            for (int i = 0; i < props.Length; i++)
            {
                weightSum += props[i];
                if (getScore < weightSum)
                {
                    targetItemIndex = i;
                    break;
                }
            }

            ctrlState.selectedIndex = 2;
            // 80 is a multiple of 8, so after ten full cycles the rotation ends on 80 + index and
            // changeItem's % 8 lands exactly on the chosen slot.
            int targetAngle = 80 + targetItemIndex;
            tw = btnChoujiang.TweenRotate(targetAngle, duration).OnComplete(() =>
            {
                tw = null;
                onChangeItemEnd();
            });
            doLoopBegin(0.02f, changeItem);
        }

        public override void Dispose()
        {
            // Kills the tween without completing it, so onChangeItemEnd does not run after
            // disposal.
            tw?.Kill(false);
            tw = null;
            base.Dispose();
        }
    }
}
