/*
 * Reads one JSON object into static limits that other code reads directly. Level caps, stamina and
 * friend caps come first, then the player levels that open each mode. Every field stays 0 until
 * Parsing runs, and Clear does nothing. As a result, the last parsed values remain until the next
 * parse overwrites them.
 */
using UnityEngine;
using Boomlagoon.JSON;

/// <summary>
/// The game's fixed limits, read from one JSON object into static fields.
/// </summary>
public class GameInfoTable : TableBase_Json
{
    /// <summary>
    /// Zero until the table is parsed, so code that reads these before loading sees 0.
    /// </summary>
    public static int MAX_LEVEL = 0;
    public static int MAX_SWORD = 0;
    public static int MAX_FP = 0;
    public static int SEND_FP_GET_POINT = 0;
    public static int MAX_FRIEND_NUM = 0;
    public static int MAX_AUTO_COUNT = 0;
    public static int MAX_DIFFICULTY_ADV = 0;
    public static int MAX_DIFFICULTY_DUNGEON = 0;
    public static int MAX_EQUIP_UPGRADE_LEVEL = 0;

    // Player levels that open each mode
    public static int EQUIP_DUNGEON_LIMIT = 0;
    public static int DAILY_DUNGEON_LIMIT = 0;
    public static int EMPIRE_CONQUEST_LIMIT = 0;
    public static int ABYSS_TOWER_LIMIT = 0;
    public static int HERO_TOWER_LIMIT = 0;
    public static int WORLDBATTLE_LIMIT = 0;

    /// <summary>
    /// Empties nothing: the statics keep their values across a Clear.
    /// </summary>
    public override void Clear()
    {
    }

    protected override void Parsing()
    {
        // Each key must match the JSON key exactly as written here; the parser reads each field by
        // name.
        MAX_LEVEL = mJson.GetInt("max_level", true);
        MAX_SWORD = mJson.GetInt("max_sword", true);
        MAX_FP = mJson.GetInt("max_fp", true);
        SEND_FP_GET_POINT = mJson.GetInt("send_fp_get_point", true);
        MAX_FRIEND_NUM = mJson.GetInt("max_friend_num", true);
        MAX_AUTO_COUNT = mJson.GetInt("max_auto_count", true);
        MAX_DIFFICULTY_ADV = mJson.GetInt("max_difficulty_adv", true);
        MAX_DIFFICULTY_DUNGEON = mJson.GetInt("max_difficulty_dungeon", true);
        MAX_EQUIP_UPGRADE_LEVEL = mJson.GetInt("max_equip_upgrade_level", true);

        // These are the player levels that open each mode, in the same order as the fields above.
        EQUIP_DUNGEON_LIMIT = mJson.GetInt("equip_dungeon_limit", true);
        DAILY_DUNGEON_LIMIT = mJson.GetInt("daily_dungeon_limit", true);
        EMPIRE_CONQUEST_LIMIT = mJson.GetInt("empire_conquest_limit", true);
        ABYSS_TOWER_LIMIT = mJson.GetInt("abyss_tower_limit", true);
        HERO_TOWER_LIMIT = mJson.GetInt("hero_tower_limit", true);
        WORLDBATTLE_LIMIT = mJson.GetInt("worldbattle_limit", true);
    }
}
