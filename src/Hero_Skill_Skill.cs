/*
 * One skill button in the enchant panel; it holds its slot index, skill info and level, which
 * Hero_Skill reads to show details and send upgrades.
 */
using UnityEngine;

public class Hero_Skill_Skill : MonoBehaviour
{
	[SerializeField]
	private UITexture texIcon;

	[SerializeField]
	private UILabel lbevel;

	[SerializeField]
	private GameObject goOn;

	private int mArrayNum;

	private SkillInfo mSkillInfo;

	private int mSkillLevel = 1;

	public bool SetOn
	{
		set
		{
			NGUITools.SetActive(this.goOn, value);
		}
	}

	public int GetArrayNum
	{
		get
		{
			return this.mArrayNum;
		}
	}

	public SkillInfo GetSkillInfo
	{
		get
		{
			return this.mSkillInfo;
		}
	}

	/// <summary>
	/// Updates the stored level and the label together; unlike SetSkill, it shows the number even
	/// when it is zero or less.
	/// </summary>
	public int SetLevel
	{
		set
		{
			this.mSkillLevel = value;
			this.lbevel.text = value.ToString();
		}
	}

	public int GetLevel
	{
		get
		{
			return this.mSkillLevel;
		}
	}

	public void SetSkill(int arrNum, SkillInfo skillInfo, int skillLv)
	{
		this.mArrayNum = arrNum;
		this.mSkillInfo = skillInfo;
		this.mSkillLevel = skillLv;
		ImageManager.LoadImage(this.texIcon, ImageManager.ImageType.SkillIcon, skillInfo.skill_icon);
		// A level of zero or less leaves the label blank.
		this.lbevel.text = ((skillLv <= 0) ? string.Empty : skillLv.ToString());
	}

	public Vector3 GetIconPos()
	{
		return this.texIcon.transform.position;
	}
}
