/*
 * Plain data record for one player level: the experience needed to level up, the max_plane limit,
 * and the coin, diamond and plane rewards, all set once by the constructor.
 */
namespace HitBall
{
public class PlayerLevel
{
    public int level;
    public int level_up_exp;
    public int max_plane;

    public int reward_coin;
    public int reward_diamond;
    public int reward_plane;

    public PlayerLevel(int level,int exp,int max_plane,int reward_coin,int reward_diamond,int reward_plane)
    {
        this.level = level;
        this.level_up_exp = exp;
        this.max_plane = max_plane;
        this.reward_coin = reward_coin;
        this.reward_diamond = reward_diamond;
        this.reward_plane = reward_plane;
    }
}
}
