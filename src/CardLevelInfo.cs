/*
 * Pairs a level with seven LevelInfo slots, each initially null.
 */
using UnityEngine;

public class CardLevelInfo
{
    public int level = 0;
    public LevelInfo[] level_infos = new LevelInfo[7];
}
