/*
 * Fills a before and after panel for a hero level-up with level, exp bar and percentage, and
 * attack, defense and HP. Create writes the stat name column once; SetUI takes the card before the
 * change plus the new level and accumulated exp, and computes both columns the same way.
 */
using UnityEngine;

public class Result_Enchant : MonoBehaviour
{
    [SerializeField] UILabel lbBefore_level;
    [SerializeField] UILabel lbBefore_level_max;
    [SerializeField] UILabel lbBefore_exp;
    [SerializeField] UIProgressBar barBefore_exp;
    [SerializeField] UILabel lbBefore_stat_name;
    [SerializeField] UILabel lbBefore_stat;

    [SerializeField] UILabel lbAfter_level;
    [SerializeField] UILabel lbAfter_level_max;
    [SerializeField] UILabel lbAfter_exp;
    [SerializeField] UIProgressBar barAfter_exp;
    [SerializeField] UILabel lbAfter_stat_name;
    [SerializeField] UILabel lbAfter_stat;

    public void Create()
    {
        string atk = MessageManager.GetMessage(MessageID.eHero_Atk);
        string def = MessageManager.GetMessage(MessageID.eHero_Def);
        string hp = MessageManager.GetMessage(MessageID.eHero_Hp);

        string stat_name = string.Format("{0}\n{1}\n{2}", atk, def, hp);

        lbBefore_stat_name.text = stat_name;
        lbAfter_stat_name.text = stat_name;
    }

    public void SetUI(UserCardInfo before, int level, int accumExp)
    {
        CardInfo cardInfo = before.GetCardInfo;
        // stat[0] and stat[1] are the two ends that every shown stat is interpolated between by
        // level.
        CardStatInfo min = cardInfo.stat[0];
        CardStatInfo max = cardInfo.stat[1];

        // level, exp
        lbBefore_level.text = string.Format("Lv.{0}", before.Level);
        lbBefore_level_max.text = "/" + cardInfo.max_level;

        // A fraction: 0.456 fills the bar to 45.6% and prints as "45.6%", since the format keeps
        // at most one decimal.
        float exp = CardLevelTable.GetCurrExp(cardInfo.grade, before.Level, cardInfo.max_level, before.AccumExp);
        barBefore_exp.value = exp;
        lbBefore_exp.text = string.Format("{0:0.#}%", exp * 100);

        // stat
        float ratio = (float)before.Level / cardInfo.max_level;
        int min_hp = (int)Mathf.Lerp(min.hp, max.hp, ratio);
        int min_atk = (int)Mathf.Lerp(min.atk, max.atk, ratio);
        int min_def = (int)Mathf.Lerp(min.def, max.def, ratio);

        // Atk, def, hp order matches the name column written in Create.
        lbBefore_stat.text = string.Format("{0}\n{1}\n{2}", min_atk, min_def, min_hp);

        //====================================================================
        lbAfter_level.text = string.Format("Lv.{0}", level);
        lbAfter_level_max.text = "/" + cardInfo.max_level;

        // The after column repeats the same steps with the new level and exp, against the same
        // card's stat table and max_level.
        exp = CardLevelTable.GetCurrExp(cardInfo.grade, level, cardInfo.max_level, accumExp);
        barAfter_exp.value = exp;
        lbAfter_exp.text = string.Format("{0:0.#}%", exp * 100);

        ratio = (float)level / cardInfo.max_level;
        min_hp = (int)Mathf.Lerp(min.hp, max.hp, ratio);
        min_atk = (int)Mathf.Lerp(min.atk, max.atk, ratio);
        min_def = (int)Mathf.Lerp(min.def, max.def, ratio);

        lbAfter_stat.text = string.Format("{0}\n{1}\n{2}", min_atk, min_def, min_hp);
    }
}
