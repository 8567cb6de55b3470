/*
 * Models one placed tank's gold production: its configured tank, box state, unbox countdown and
 * the plane slot it occupies. RefreshIncome caches the output rate and payout threshold from the
 * player's income rate and an active buff. CalcIncome adds elapsed-time output and, once the
 * threshold is reached, pays the whole amount to PlayerData and raises "TANK_OUTPUT" with a
 * PlayerTankOutput for the slot.
 */
using HitBall;
namespace HitBall
{
public enum TankState { Normal, Boxed, GoldBoxed }

public class PlayerTankOutput
{
    public int planeId;
    public ulong outputGold;

    public PlayerTankOutput(int pid, ulong output)
    {
        planeId = pid;
        outputGold = output;
    }
}

public class PlayerTank
{
    public int tankId;
    public DOTank tank;

    public int planeId;
    public TankState state;
    public int unlockSeconds;

    public float outputInSecond;    // 每秒产出
    private float BASE_OUTPUT_SPEED { get { return DataConfig.GetTank(1).output_gold_second; } }
    private float outputAtGold;     // 达到outputAtGold时，会点击
    private float outputGold;       // 当前累计产出
    
    public PlayerTank(int tankId, TankState state)
    {
        SetTank(tankId, state);
    }



    public void SetTank(int tankId, TankState state)
    {
        this.tankId = tankId;
        this.state = state;
        // Boxed tanks start with the unbox countdown; normal tanks start at zero.
        unlockSeconds = state == TankState.Normal ? 0 : DataConfig.TANK_UNBOX_SECONDS;
        tank = HitBall.DataConfig.GetTank(tankId);
        // Rates are cached, so changes to rateShouYi or the buff take effect only after
        // RefreshIncome is called again.
        RefreshIncome();
    }

    public void SetState(TankState state)
    {
        this.state = state;
    }

    public void RefreshIncome()
    {
        // The buff multiplies output only while active, otherwise 1.
        float outputRate_zengYi = HitBall.ItemBuffZengYi.inst.actived ? HitBall.ItemBuffZengYi.inst.rateZengYi : 1.0f;
        outputInSecond = tank.output_gold_second * HitBall.PlayerData.me.rateShouYi * outputRate_zengYi;
        // The payout threshold scales with rateShouYi but not with the buff.
        outputAtGold = (float)tank.output_gold * HitBall.PlayerData.me.rateShouYi;
        
        
    }

    public void CalcIncome(float time)
    {
        if (tank == null)
            return;

        // Boxed tanks neither produce nor accumulate gold.
        if (state != TankState.Normal)
            return;


        float gold = outputInSecond * time;

        outputGold += gold;

        // Example: at 2 per second with a threshold of 10, five 1-second calls reach 10 and pay
        // 10. At 10.7 the cast pays 10 and the fraction is dropped by the reset.
        if (outputGold >= outputAtGold)
        {
            ulong ulGold = (ulong)outputGold;
            PlayerData.me.AddGold(ulGold);
            EventManager.GetInstance.DispatchEvent("TANK_OUTPUT",new PlayerTankOutput(this.planeId,ulGold));
            outputGold = 0;
        }
    }
}
}// end of namespace
