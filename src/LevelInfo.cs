/// <summary>
/// One level's exp: exp is what the level takes to pass, acc_exp the total exp that reaches it.
/// </summary>
public class LevelInfo
{
    public int exp;
    public int acc_exp;
}
