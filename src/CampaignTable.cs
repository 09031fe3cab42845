/*
 * Splits campaign rows into episode entries (category 1) and chapter entries (category 2), storing
 * each by difficulty in four-slot arrays. Episodes go into one list per difficulty, in row order.
 * Chapters go into one dictionary per difficulty, grouped by episode number. Difficulty values 1
 * to 4 map to slots 0 to 3, and the DifficultyType getters subtract one the same way.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CampaignInfo
{
    public int index;
    public int categoty;
    public int title_ID;

    public int difficulty;
    public int episode_num;
    public int chapter_num;

    public int level_limit;
    public int camera_type;
    public int enter_point;
    public int continue_item;
    public int continue_value;
    public int link_normal_battle;
    public int link_boss_battle;
    public int link_event_battle;

    public int link_pb_battle;

    public int drop_equip_index;
    public int drop_equip_tooltip;

    public string map_name;
    public string battle_map_name;
    public int story_bg_num;
    public int sound_index;
}

public class CampaignTable : TableBase
{
    /// <summary>
    /// Slots start null and are created by InsertData on the first row for that difficulty. Clear
    /// empties existing containers but keeps them allocated.
    /// </summary>
    static List<CampaignInfo>[] _episodes = new List<CampaignInfo>[4];
    static Dictionary<int, List<CampaignInfo>>[] _chapters = new Dictionary<int, List<CampaignInfo>>[4];

    public override void Clear()
    {
        for (int i = 0; i < 4; ++i)
        {
            if (_episodes[i] != null) _episodes[i].Clear();
            if (_chapters[i] != null) _chapters[i].Clear();
        }
    }

    /// <summary>
    /// Scans only episode keys 1 to 6 across all four difficulties. Difficulties with no chapter
    /// rows are skipped.
    /// </summary>
    public static CampaignInfo GetCampaignInfo(int index)
    {
        // Only chapter rows are searched, so passing an episode row's index returns null.
        for (int i = 0; i < 4; ++i)
        {
            for (int j = 0; j < 6; ++j)
            {
                List<CampaignInfo> chapterList;

                if (_chapters[i] != null && _chapters[i].TryGetValue(j + 1, out chapterList) == true)
                {
                    for (int k = 0; k < chapterList.Count; ++k)
                    {
                        if (chapterList[k].index == index)
                            return chapterList[k];
                    }
                }
            }
        }

        return null;
    }

    public static List<CampaignInfo> GetEpisodeList(DifficultyType type)
    {
        // A DifficultyType of 1 maps to slot 0. The result is null if that difficulty has no
        // episode rows.
        int typeIndex = (int)type - 1;
        return _episodes[typeIndex];
    }

    public static CampaignInfo GetEpisodeInfo(DifficultyType type, int episodeNum)
    {
        int typeIndex = (int)type - 1;

        // The lookup is by position. episodeNum 2 returns the second episode row loaded for that
        // difficulty, which is episode 2 only if rows arrive in order with no gaps.
        if (_episodes[typeIndex] != null && episodeNum > 0 && episodeNum <= _episodes[typeIndex].Count)
            return _episodes[typeIndex][episodeNum - 1];

        return null;
    }

    public static List<CampaignInfo> GetChapterList(DifficultyType type, int episodeNum)
    {
        int typeIndex = (int)type - 1;
        List<CampaignInfo> container;

        if (_chapters[typeIndex] != null && _chapters[typeIndex].TryGetValue(episodeNum, out container) == true)
        {
            return container;
        }

        return null;
    }

    public static int GetChapterCount(DifficultyType type, int episodeNum)
    {
        // Returns 0 when the difficulty slot or the episode has no chapters.
        List<CampaignInfo> container = GetChapterList(type, episodeNum);
        if (container != null)
            return container.Count;

        return 0;
    }

    protected override void Parsing(string line, char separator)
    {
        CampaignInfo newInfo = new CampaignInfo();
        string[] split = line.Split(separator);
        int idx = 0;
        // A row needs 21 columns. Map and battle map names are the only text columns.
        newInfo.index = int.Parse(split[idx++]);
        newInfo.categoty = int.Parse(split[idx++]);
        newInfo.title_ID = int.Parse(split[idx++]);
        newInfo.difficulty = int.Parse(split[idx++]);
        newInfo.episode_num = int.Parse(split[idx++]);
        newInfo.chapter_num = int.Parse(split[idx++]);
        newInfo.level_limit = int.Parse(split[idx++]);
        newInfo.camera_type = int.Parse(split[idx++]);
        newInfo.enter_point = int.Parse(split[idx++]);
        newInfo.continue_item = int.Parse(split[idx++]);
        newInfo.continue_value = int.Parse(split[idx++]);
        newInfo.link_normal_battle = int.Parse(split[idx++]);
        newInfo.link_boss_battle = int.Parse(split[idx++]);
        newInfo.link_event_battle = int.Parse(split[idx++]);
        newInfo.link_pb_battle = int.Parse(split[idx++]);
        newInfo.drop_equip_index = int.Parse(split[idx++]);
        newInfo.drop_equip_tooltip = int.Parse(split[idx++]);
        newInfo.map_name = split[idx++];
        newInfo.battle_map_name = split[idx++];
        newInfo.story_bg_num = int.Parse(split[idx++]);
        newInfo.sound_index = int.Parse(split[idx++]);
        InsertData(newInfo);
    }

    void InsertData(CampaignInfo newInfo)
    {
        // The difficulty column must be 1 to 4, or the array access below throws.
        int diffIndex = newInfo.difficulty - 1;

        if (newInfo.categoty == 1)
        {
            if (_episodes[diffIndex] == null)
                _episodes[diffIndex] = new List<CampaignInfo>();

            // Episode duplicates are detected by episode_num, not by index, although the warning
            // prints index. Rows whose category is neither 1 nor 2 are ignored.
            if (_episodes[diffIndex].Find(x => x.episode_num == newInfo.episode_num) != null)
            {
                LogManager.Log(LogType.Warning, "[EpisodeTable] already exist index : {0}", newInfo.index);
                return;
            }

            _episodes[diffIndex].Add(newInfo);
        }
        else if (newInfo.categoty == 2)
        {
            if (_chapters[diffIndex] == null)
                _chapters[diffIndex] = new Dictionary<int, List<CampaignInfo>>();

            List<CampaignInfo> temp;
            // Chapter rows have no duplicate check. Each row is appended in file order, so
            // GetChapterCount counts rows.
            if (_chapters[diffIndex].TryGetValue(newInfo.episode_num, out temp) == true)
            {
                temp.Add(newInfo);
            }
            else
            {
                temp = new List<CampaignInfo>();
                temp.Add(newInfo);
                _chapters[diffIndex].Add(newInfo.episode_num, temp);
            }
        }
    }
}
