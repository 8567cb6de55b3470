/*
 * Tracks the player's withdrawable balance in two parts: an integer currency amount and a cash
 * value in yuan. Caps come from constants or from a maxBalance set from outside in fen. Cash
 * arrives from normal mode, endless mode, endless results, tank unlocks and tasks; each source
 * keeps its own running total, and a CashRandom per source draws the next payout from configured
 * bands keyed by that total. Setters clamp and save through GameData as whole fen; amount and cash
 * also notify the server on change and dispatch PLAYER_CASH_POINT_UPDATED. DoTixian subtracts a
 * withdrawal and rescales the per-source totals.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using HitBall;

namespace HitBall
{
	/// <summary>
	/// One configured band: while a source's running total lies in [got1, got2), the next payout is
	/// drawn between random1 and random2.
	/// </summary>
	internal class CashRange
	{
        public float got1;
        public float got2;
        public float random1;
        public float random2;
        public CashRange(float got1, float got2, float random1, float random2)
        {
            this.got1 = got1;
            this.got2 = got2;
            this.random1 = random1;
            this.random2 = random2;
        }
	}

	/// <summary>
	/// Draws payouts for one source type from the bands DataConfig returns for that type; gotTotal
	/// is set and raised by PlayerCashPoint, not here.
	/// </summary>
	public class CashRandom
	{
        public int typeId;
        public float gotTotal = 0f;

        List<CashRange> ranges = new List<CashRange>();
        public CashRandom(int typeId)
		{
            this.typeId = typeId;
            ranges.Clear();
            checkRanges();
		}

        /// <summary>
        /// Loads only while the list is empty, so a type whose config was empty at construction is
        /// retried on each later GetNext or haveNext call.
        /// </summary>
        void checkRanges()
        {
            if ( ranges.Count > 0 )
            {
                return;
            }
            
            List<DOCashRange> cashRanges = DataConfig.GetCashRangesOf(typeId);
            foreach (DOCashRange config in cashRanges)
            {
                ranges.Add(new CashRange(config.got1, config.got2, config.random1, config.random2));
            }
        }

        /// <summary>
        /// Returns 0 when cash is disabled or already at its cap, or when gotTotal lies in no band;
        /// if bands overlap, the first match wins.
        /// </summary>
        public float GetNext()
        {
            if ( false == PlayerCashPoint.inst.canGetCash() )
            {
                return 0f;
            }
            checkRanges();
            foreach ( CashRange range in ranges )
            {
                if ( gotTotal >= range.got1 && gotTotal < range.got2 )
                {

                    // Random.Range with ints excludes its upper bound, hence the +1: random1 0.3
                    // and random2 0.5 give Range(30, 51), so results run from 0.30 to 0.50 in
                    // steps of 0.01.
                    float getCash =  UnityEngine.Random.Range(Mathf.FloorToInt(range.random1*100f), Mathf.FloorToInt(range.random2*100f+1f)) / 100f;
                    Debug.Log(string.Format("Type:{0} 已获得{1}, 配置 {2}-{3}, Rand {4}-{5}, 得到值 {6}", typeId, gotTotal, range.got1, range.got2, range.random1, range.random2, getCash));
                    return getCash;
                }
            }
            return 0f;
        }

        /// <summary>
        /// Applies the same checks as GetNext without drawing, so true means gotTotal lies in some
        /// band and cash can still be gained.
        /// </summary>
        public bool haveNext()
        {
            if ( false == PlayerCashPoint.inst.canGetCash() )
            {
                return false;
            }
            checkRanges();
            foreach (CashRange range in ranges)
            {
                if (gotTotal >= range.got1 && gotTotal < range.got2)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public class PlayerCashPoint
    {
        /// <summary>
        /// While false, canGetCash is false, so every CashRandom yields nothing and CheckForInit
        /// grants no initial cash.
        /// </summary>
        public static bool isEnabled = false; // 需要根据审核决定开启这个功能

        //提现相关
        public const int MAX_AMOUNT = 40000;
        /// <summary>
        /// With maxBalance unset these constants are the caps: 40000 amount is 0.4 yuan at
        /// RATE_CASH, and 99.05 minus 0.4 gives 98.65.
        /// </summary>
        public const float MAX_CASH = 98.65f; //最大现金数量约98.65元。 后台配置为Max货币 减去 MAX_AMOUNT 对应的金额
        public const float MAX_CASH_TOTAL = 99.05f; //最大总计金额约99.05元。 后台配置为Max货币
        public const float MAX_CASH_ADDITION = 5f; // 每次额外可获得上限

        public const float INIT_CASH = 15f; // 初始获得红包数量

        /// <summary>
        /// Currency units per yuan: 40000 is 0.4 yuan and 150000 is 1.5.
        /// </summary>
        public const float RATE_CASH = 100000; //货币兑换比率
        public const float TIP_CASH = 5f; //小于等于此数值，提示

        public const int TANK_ID_START_TO_GET_CASH = 2;
        public const int ENDLESS_SCORE_START_TO_GET_CASH = 3;

        public static readonly float[] CASHES = {100f, 150f, 200f}; //可兑换定额

        /// <summary>
        /// Withdrawal cap in fen; 0 or less means the constant caps apply.
        /// </summary>
        private int _maxBalance = 0; // 兑取派发上限

        #region static PlayerCashPoint inst;
        private static PlayerCashPoint _inst;
        public static PlayerCashPoint inst {
            get{
                if(_inst==null){
                    _inst = new PlayerCashPoint();
                }
                return _inst;
            }
        }
        #endregion

        /// <summary>
        /// Saves only when the value changes; unlike amount and cash, this setter sends nothing to
        /// the server and raises no event.
        /// </summary>
        public int maxBalance {
            get{return _maxBalance;}
            set
            {
                float oldBalance = (float)_maxBalance;
                _maxBalance = value;
                // 判断可尝试发送给服务端更新数据
                if (oldBalance != this._maxBalance)
                {
                    saveData();
                }
            }
        }


        //货币转红包计算
        public float cashOfAmount {
            get {return CashOfAmount(amount);}
        }
        /// <summary>
        /// Converts currency to yuan by RATE_CASH, e.g. 25000 gives 0.25.
        /// </summary>
        public static float CashOfAmount(int amount) {
            return amount / RATE_CASH;
        }
        public float cashTotal{
            get {return cash + cashOfAmount;}
        }
        /// <summary>
        /// Converts cash to currency with a floor, e.g. cash 1.5 and amount 2000 give 152000.
        /// </summary>
        public int amountTotal{
            get {return amount + Mathf.FloorToInt(cash * RATE_CASH);}
        }


        /// <summary>
        /// Clamps the backing fields directly, so unlike the setters it sends nothing to the server
        /// and raises no event; it always saves.
        /// </summary>
        public void CheckCashAmount()
        {
            if (this._amount > MAX_AMOUNT)
            {
                this._amount = MAX_AMOUNT;
            }
            float max_cash = this.getMaxCash();
            if (this._cash > max_cash)
            {
                this._cash = max_cash;
            }
            saveData();
        }

        private int _amount = 0;
        public int amount {
            // The getter also clamps the stored value, so a value above MAX_AMOUNT loaded from
            // storage reads as 40000.
            get{
                if(this._amount > MAX_AMOUNT)
                {
                    this._amount = MAX_AMOUNT;
                }
                return this._amount;
            }
            // Order: clamp, save, notify the server only if the clamped value differs from the old
            // one, then always dispatch the event; setting 50000 when already at 40000 saves and
            // dispatches but sends nothing.
            set{
                float oldAmount = this._amount;
                _amount = value;

                if (this._amount > MAX_AMOUNT)
                {
                    this._amount = MAX_AMOUNT;
                }
                saveData();

                // 判断可尝试发送给服务端更新数据
                if (oldAmount != this._amount)
                {
                    HongbaoData.SendAmountToServer();
                }
                EventManager.GetInstance.DispatchEvent("PLAYER_CASH_POINT_UPDATED", null);
            }
        }

        private float _cash = 0f;
        public float cash {

            // The cap moves with maxBalance, so each read clamps against the current getMaxCash
            // and keeps the lowered value.
            get{
                
                float max_cash = this.getMaxCash();
                if (this._cash > max_cash)
                {
                    this._cash = max_cash;
                }

                return _cash;
            }
            // Same order as amount: clamp to getMaxCash, save, send to the server if changed, then
            // dispatch the event.
            set{
                float oldCash = this._cash;
                this._cash = value;
                float max_cash = this.getMaxCash();
                if (this._cash > max_cash)
                {
                    this._cash = max_cash;
                }

                saveData();
                // 判断可尝试发送给服务端更新数据
                if (oldCash != this._cash)
                {
                    HongbaoData.SendAmountToServer();
                }
                
                EventManager.GetInstance.DispatchEvent("PLAYER_CASH_POINT_UPDATED", null);
            }
        }

        /// <summary>
        /// Type ids 1 to 4 select each source's bands in DataConfig; their gotTotal values are
        /// persisted by saveData.
        /// </summary>
        public CashRandom cashOfNormalMode = new CashRandom(1);
        public CashRandom cashOfEndlessMode = new CashRandom(2);
        public CashRandom cashOfEndlessModeResult = new CashRandom(3);
        public CashRandom cashOfUnlockTank = new CashRandom(4);

        /// <summary>
        /// Day key for the endless chances: the string form of the date from
        /// GameCtrl.TryGetTimeToday.
        /// </summary>
        private string endlessLastDay = "";

        /// <summary>
        /// Field initializers, including the four CashRandom objects, run before this body, so
        /// readData can fill in their totals.
        /// </summary>
        private PlayerCashPoint()
        {
            readData();
        }

        /// <summary>
        /// maxBalance is in fen: 9905 gives 99.05 yuan, minus the 0.4 yuan that MAX_AMOUNT is
        /// worth, so cash caps at 98.65.
        /// </summary>
        private float getMaxCash()
        {
            if ( maxBalance <= 0 ) 
            {
                return MAX_CASH;
            }
            return CashYuan(maxBalance) - CashOfAmount(MAX_AMOUNT);
        }

        /// <summary>
        /// Cap on cash and currency together, e.g. 99.05 for maxBalance 9905.
        /// </summary>
        public float getMaxCashTotal()
        {
            if ( maxBalance <= 0 ) 
            {
                return MAX_CASH_TOTAL;
            }
            return CashYuan(maxBalance);
        }

        /// <summary>
        /// Without a set maxBalance the threshold is the smallest fixed option, 100; with one it
        /// equals the total cap.
        /// </summary>
        public float getMinCashForTixian()
        {
            if ( maxBalance <= 0 )
            {
                return CASHES[0];
            }
            return CashYuan(maxBalance);
        }

        /// <summary>
        /// addCash lets a caller test a pending gain; the test is strict, so a balance exactly at
        /// the cap already counts as full.
        /// </summary>
        public bool canGetCash(float addCash = 0f)
        {
            return isEnabled && cash + addCash < getMaxCash();
        }

        #region 红包相关

        /// <summary>
        /// Saved, and sent to the server when it changes, but raises no update event.
        /// </summary>
        private int _videoNums = 0;
        public int videoNums {
            get{return _videoNums;}
            set{
                int oldNums = this._videoNums;
                _videoNums = value;
                saveData();

                // 判断可尝试发送给服务端更新数据
                if (oldNums != this._videoNums)
                {
                    HongbaoData.SendAmountToServer();
                }
            }
        }
        #endregion

        /// <summary>
        /// Stores every yuan value as whole fen through CashFen and reads amount and cash through
        /// their clamping getters.
        /// </summary>
        private void saveData()
        {
            GameData.SetInt("cashpoint_maxBalance", this.maxBalance);
            GameData.SetInt("cashpoint_videoNums", this.videoNums);
            
            GameData.SetInt("cashpoint_amount", this.amount);
            GameData.SetInt("cashpoint_cash", CashFen(this.cash));

            GameData.SetInt("cashpoint_cashOfTask", CashFen(cashOfTask));
            GameData.SetInt("cashpoint_cashAddedByUnlockTank", CashFen(this.cashOfUnlockTank.gotTotal));

            GameData.SetInt("cashpoint_cashAddedByEndlessMode", CashFen(this.cashOfEndlessModeResult.gotTotal));
            GameData.SetInt("cashpoint_cashAddedByEndlessModeEach", CashFen(this.cashOfEndlessMode.gotTotal));
            GameData.SetInt("cashpoint_cashAddedByNormalMode", CashFen(this.cashOfNormalMode.gotTotal));

            GameData.SetInt("cashpoint_endlessCountToday", endlessCountToday);
            GameData.SetString("cashpoint_endlessLastDay", endlessLastDay);
        }

        /// <summary>
        /// Writes backing fields instead of properties, so loading triggers no save, server send or
        /// event; clamping waits for the next read.
        /// </summary>
        private void readData()
        {
            _maxBalance = GameData.GetInt("cashpoint_maxBalance", 0);
            _videoNums = GameData.GetInt("cashpoint_videoNums", 0); // 看视频获得的数量，这些数量也是可以兑换为红包的

            _amount = GameData.GetInt("cashpoint_amount", 0);
            _cash = CashYuan(GameData.GetInt("cashpoint_cash", 0));

            cashOfTask = CashYuan(GameData.GetInt("cashpoint_cashOfTask", 0));

            cashOfUnlockTank.gotTotal = CashYuan(GameData.GetInt("cashpoint_cashAddedByUnlockTank", 0));

            cashOfEndlessModeResult.gotTotal = CashYuan(GameData.GetInt("cashpoint_cashAddedByEndlessMode", 0));
            cashOfEndlessMode.gotTotal = CashYuan(GameData.GetInt("cashpoint_cashAddedByEndlessModeEach", 0));
            cashOfNormalMode.gotTotal = CashYuan(GameData.GetInt("cashpoint_cashAddedByNormalMode", 0));

            endlessCountToday = GameData.GetInt("cashpoint_endlessCountToday", 0);
            endlessLastDay = GameData.GetString("cashpoint_endlessLastDay", "");
        }

        /// <summary>
        /// Rounds down to the fen: 1.239 yuan becomes 123, so a save and load drops any part below
        /// 0.01.
        /// </summary>
        public static int CashFen(float y){
            return Mathf.FloorToInt(y*100);
        }

        public static float CashYuan(int f)
        {
            return f / 100f;
        }

        /// <summary>
        /// 判断是否要获得初始红包
        /// 如果还没有拿到过红包，展示新手初始获得红包
        /// </summary>
        public static void CheckForInit(Callback<bool> callback = null)
        {
            // Zero cash on a save that never had the initial bonus means a new player; a full
            // withdrawal down to 0 does not grant it again.
            if (isEnabled && PlayerCashPoint.inst.cash == 0 && !GameData.GetBool("cashpoint_gotInitCash", false))
            {
                // 你的第一份现金已经到账，快去兑换吧~！
                HongbaoInitWin.Show(callback);
                GameData.SetBool("cashpoint_gotInitCash", true);
                // INIT_CASH goes through the cash setter, so it is clamped, saved, sent to the
                // server and announced; the saveData after it writes the same values again.
                PlayerCashPoint.inst.cash = INIT_CASH;
                PlayerCashPoint.inst.saveData();
                return;
            }
            // Only the path without a grant calls the callback here, with false; in the grant path
            // the callback goes to HongbaoInitWin.Show.
            if (callback != null) callback(false);
        }


        #region 解锁坦克获得红包
        /// <summary>
        /// Credited by AddCashByTask and saved, but not one of the four totals that DoTixian
        /// rescales.
        /// </summary>
        private float cashOfTask = 0f; // 任务系统获得总数

        /// <summary>
        /// Tank 2 always qualifies, tanks 3 to 6 never do, 7 to 9 depend on a random roll, and 10
        /// or higher always qualify.
        /// </summary>
        public bool CanGetTankHongbao(int tankId)
        {
            if (tankId < TANK_ID_START_TO_GET_CASH)
            {
                return false;
            }
            if (tankId == TANK_ID_START_TO_GET_CASH)
            {
                return true;
            }
            if (tankId <= 6)
            {
                return false;
            }
            if (tankId <= 9)
            {
                // Range(0, 100) gives 0 to 99 and only 51 to 99 exceed 50, so the chance is 49
                // percent.
                return UnityEngine.Random.Range(0, 100) > ENDLESS_CHANGCE_ONEDAY;
            }
            return true;
        }

        /// <summary>
        /// 解锁坦克后，能获得金额
        /// </summary>
        public void AddCashByUnlockTank(float addCash)
        {
            // The source total rises before cash is credited, so the save inside the cash setter
            // already includes the new total.
            cashOfUnlockTank.gotTotal += addCash;
            cash += addCash;
            saveData();
        }
        public void TestSetCashByUnlockTank(float val)
        {
            // Moves cash by the difference so the balance and this source's total move together:
            // total 2 and val 5 add 3 to cash.
            cash += (val - cashOfUnlockTank.gotTotal);
            cashOfUnlockTank.gotTotal = val;
            saveData();
        }
        #endregion

        #region 无尽模式出现红包
        /// <summary>
        /// Endless chances used today; haveEndlessChanceToday resets it to 0 when the day key
        /// changes.
        /// </summary>
        public int endlessCountToday {get; private set;} = 0;

        private const int ENDLESS_CHANGCE_ONEDAY = 50;
        /// <summary>
        /// Returns false when GameCtrl cannot supply today's time; otherwise it first resets the
        /// counter on a new day, then allows up to 50 uses.
        /// </summary>
        public bool haveEndlessChanceToday()
        {
            //根据天数计算机会
            DateTime timeToday;
            if (GameCtrl.TryGetTimeToday(out timeToday))
            {
                if (timeToday.ToString() != endlessLastDay)
                {
                    // 过一天，重置可领取时间
                    endlessCountToday = 0;
                    endlessLastDay = timeToday.ToString();
                    saveData();
                }

                return endlessCountToday < ENDLESS_CHANGCE_ONEDAY;
            }
            return false;
        }

        /// <summary>
        /// 用掉一次无尽红包
        /// </summary>
        public void useEndlessChanceToday()
        {
            // Does not test the daily limit itself; haveEndlessChanceToday is where that limit is
            // checked.
            endlessCountToday++;
            saveData();
        }
        /// <summary>
        /// Sets today's used count directly and stores today as the day key, so the next
        /// haveEndlessChanceToday does not reset it.
        /// </summary>
        public void TestSetChangceOfEndlessMode(int val)
        {
            DateTime timeToday;
            GameCtrl.TryGetTimeToday(out timeToday);
            endlessCountToday = val;
            endlessLastDay = timeToday.ToString();
            saveData();
        }

        public void AddCashByEndlessMode(float addCash)
        {
            cashOfEndlessMode.gotTotal += addCash;
            cash += addCash;
            saveData();
        }
        public void TestSetCashByEndlessMode(float val)
        {
            cash += (val - cashOfEndlessMode.gotTotal);
            cashOfEndlessMode.gotTotal = val;
            saveData();
        }

        /// <summary>
        /// Follows the same pattern as the other Add methods, for the endless-result total.
        /// </summary>
        public void AddCashByEndlessModeResult(float addCash) //  额外添加 无尽兑换结算界面出现次数
        {
            cashOfEndlessModeResult.gotTotal += addCash;
            cash += addCash;
            saveData();
        }
        public void TestSetCashByEndlessModeResult(float val)
        {
            cash += (val - cashOfEndlessModeResult.gotTotal);
            cashOfEndlessModeResult.gotTotal = val;
            saveData();
        }
        #endregion

        #region 关卡模式出现红包
        public void AddCashByNormalMode(float addCash)
        {
            cashOfNormalMode.gotTotal += addCash;
            cash += addCash;
            saveData();
        }
        public void TestSetCashByNormalMode(float val)
        {
            cash += (val - cashOfNormalMode.gotTotal);
            cashOfNormalMode.gotTotal = val;
            saveData();
        }
        #endregion

        #region 任务模式
        /// <summary>
        /// Task cash has no CashRandom; only cashOfTask and the balance grow.
        /// </summary>
        public void AddCashByTask(float addCash)
        {
            cashOfTask += addCash;
            cash += addCash;
            saveData();
        }
        #endregion

        /// <summary>
        /// 提现，修改各个类型值
        /// </summary>
        /// <param name="val"></param>
        public void DoTixian(float val)
        {
            float temp;
            // The currency part pays first: with amount 20000, worth 0.2, a withdrawal of 100
            // takes 99.8 from cash.
            temp = this.cashOfAmount;
            this._amount = 0;
            this._cash -= val - temp;
            temp = this._cash;
            // The remaining cash is split across the four source totals in their old proportions:
            // totals 2, 1, 1 and 0 with 2 left become 1, 0.5, 0.5 and 0.
            float total = this.cashOfEndlessMode.gotTotal + this.cashOfEndlessModeResult.gotTotal
                + this.cashOfNormalMode.gotTotal + this.cashOfUnlockTank.gotTotal;
            // With nothing from the four sources, they stay 0 and tank receives all that is left.
            if (total <= 0)
                total = 1;
            this.cashOfEndlessMode.gotTotal = CashYuan(CashFen(this.cashOfEndlessMode.gotTotal/total*temp));
            this.cashOfEndlessModeResult.gotTotal = CashYuan(CashFen(this.cashOfEndlessModeResult.gotTotal/total*temp));
            this.cashOfNormalMode.gotTotal = CashYuan(CashFen(this.cashOfNormalMode.gotTotal/total*temp));
            // Giving tank the remainder makes the four totals add up exactly to the remaining cash
            // despite the flooring above.
            this.cashOfUnlockTank.gotTotal = temp - (this.cashOfEndlessMode.gotTotal+this.cashOfEndlessModeResult.gotTotal+this.cashOfNormalMode.gotTotal);
            // Both backing fields are written directly, so this method sends nothing to the server
            // and dispatches no update event.
            this._cash = temp;
            saveData();

            // Resetting maxBalance returns the caps to their constant defaults.
            this.maxBalance = 0;
        }

    }
}
