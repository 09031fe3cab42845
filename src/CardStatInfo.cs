/// <summary>
/// The eight battle stats of a card, as the tables list them.
/// </summary>
public class CardStatInfo
{
    public int atk;
    public int def;
    public int hp;
    public int atk_speed;
    public int cri_rate;
    public int cri_damage;
    public int effect_hit;
    public int effect_res;
}
