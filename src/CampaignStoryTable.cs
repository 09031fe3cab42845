/*
 * Groups story dialogue rows by episode and chapter, then by story type, so callers can fetch a
 * chapter's normal, boss-battle and ending sequences along with each one's first entry. Parsing
 * reads each row and passes only visible rows to InsertData, which creates the nested containers
 * on demand. GetCampaginStoryData returns null when either the episode or the chapter has nothing
 * stored.
 */
using UnityEngine;
using System.Collections.Generic;

public class CampaignStoryInfo
{
    public int index;
    public int link_story_lindex;
    public bool isRight = false;
    public string main_tex;
    public int main_pos;
    public int main_name;
    public string sub_tex;
    public int sub_pos;
    public int fixed_text_id;
    public int[] text_id = new int[6];
}

public class CampaignStoryData
{
    /// <summary>
    /// Each start field holds the first row inserted for its type, which is the earliest visible
    /// row in file order and not necessarily the smallest index.
    /// </summary>
    public CampaignStoryInfo start_normal;
    public CampaignStoryInfo start_boss;
    public CampaignStoryInfo start_end;

    /// <summary>
    /// A list stays null when a chapter has no visible row of that type.
    /// </summary>
    public Dictionary<int, CampaignStoryInfo> normal_list;
    public Dictionary<int, CampaignStoryInfo> boss_battle_list;
    public Dictionary<int, CampaignStoryInfo> end_list;
}

public class CampaignStoryTable : TableBase
{
    static Dictionary<int, Dictionary<int, CampaignStoryData>> _data = new Dictionary<int, Dictionary<int, CampaignStoryData>>();

    public override void Clear()
    {
        _data.Clear();
    }

    public static CampaignStoryData GetCampaginStoryData(int episode, int chapter)
    {
        Dictionary<int, CampaignStoryData> temp = null;
        if (_data.TryGetValue(episode, out temp) == true)
        {
            CampaignStoryData data = null;
            if (temp.TryGetValue(chapter, out data) == true)
            {
                return data;
            }
        }

        return null;
    }

    protected override void Parsing(string line, char separator)
    {
        CampaignStoryInfo newInfo = new CampaignStoryInfo();
        string[] split = line.Split(separator);
        int idx = 0;
        newInfo.index = int.Parse(split[idx++]);
        int episode = int.Parse(split[idx++]);
        int chapter = int.Parse(split[idx++]);
        // The type column selects the sequence in InsertData: 1 is normal, 2 is boss battle and 3
        // is ending.
        int type = int.Parse(split[idx++]);
        newInfo.link_story_lindex = int.Parse(split[idx++]);
        // isRight is true only for the exact text "2". Any other text, such as "1", gives false.
        newInfo.isRight = split[idx++] == "2";
        newInfo.main_tex = split[idx++];
        newInfo.main_pos = int.Parse(split[idx++]);
        newInfo.main_name = int.Parse(split[idx++]);
        newInfo.sub_tex = split[idx++];
        newInfo.sub_pos = int.Parse(split[idx++]);
        newInfo.fixed_text_id = int.Parse(split[idx++]);

        // Exactly six text ids are read, filling text_id in order.
        for (int i = 0; i < 6; ++i)
        {
            newInfo.text_id[i] = int.Parse(split[idx++]);
        }

        // A row whose last column is not 1 is dropped entirely, so it creates no episode or
        // chapter container.
        bool visible = int.Parse(split[idx++]) == 1 ? true : false;
        if (visible == true)
            InsertData(episode, chapter, type, newInfo);
    }

    void InsertData(int episode_num, int chapter_num, int story_type, CampaignStoryInfo newInfo)
    {
        Dictionary<int, CampaignStoryData> data = null;
        if (_data.TryGetValue(episode_num, out data) == false)
        {
            data = new Dictionary<int, CampaignStoryData>();
            _data.Add(episode_num, data);
        }

        CampaignStoryData chapterData = null;
        if (data.TryGetValue(chapter_num, out chapterData) == false)
        {
            chapterData = new CampaignStoryData();
            data.Add(chapter_num, chapterData);
        }

        // Types other than 1, 2 or 3 still create the episode and chapter containers but store
        // nothing, leaving all three lists null.
        if (story_type == 1)
        {
            // The list is created by the first row of its type, and that row becomes the start
            // entry. For example, rows 101 then 102 of type 1 make start_normal row 101.
            if (chapterData.normal_list == null)
            {
                chapterData.normal_list = new Dictionary<int, CampaignStoryInfo>();
                chapterData.start_normal = newInfo;
            }

            // Add throws if the same story index appears twice for one chapter and type.
            chapterData.normal_list.Add(newInfo.index, newInfo);
        }
        else if (story_type == 2)
        {
            if (chapterData.boss_battle_list == null)
            {
                chapterData.boss_battle_list = new Dictionary<int, CampaignStoryInfo>();
                chapterData.start_boss = newInfo;
            }

            chapterData.boss_battle_list.Add(newInfo.index, newInfo);
        }
        else if (story_type == 3)
        {
            if (chapterData.end_list == null)
            {
                chapterData.end_list = new Dictionary<int, CampaignStoryInfo>();
                chapterData.start_end = newInfo;
            }

            chapterData.end_list.Add(newInfo.index, newInfo);
        }
    }
}
