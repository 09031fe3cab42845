/*
 * Shows a skill icon with its level and leader or passive badges, and passes itself to
 * CardDetail_Skill.onClickDelegate when clicked. SetSkill stores the SkillInfo and level exposed
 * through GetSkillInfo and GetSkillLevel and resets the selection frame.
 */
using UnityEngine;

public class Card_Skill_Item : MonoBehaviour {
	[SerializeField] private UITexture 	texIcon;
	[SerializeField] private UILabel lbLevel;
	[SerializeField]	private UnityEngine.GameObject	goLeaderSkill;
	[SerializeField]	private UnityEngine.GameObject	goPassiveSkill;
	[SerializeField] 	private GameObject 				goSelectFrame;

	private SkillInfo 	mSkillInfo;
	private int	   		mSkillLevel = 1;

	public SkillInfo 	GetSkillInfo	{ 	get { return mSkillInfo;	} }
	public int 			GetSkillLevel 	{	get { return mSkillLevel; } }

	public bool IsSelect
	{
		set{	NGUITools.SetActive(goSelectFrame, value);	}
	}

	public void SetSkill(SkillInfo skillInfo, int level)
	{
		mSkillInfo = skillInfo;
		mSkillLevel = level;

		ImageManager.LoadImage(texIcon , ImageManager.ImageType.SkillIcon, mSkillInfo.skill_icon);
		// Level 0 leaves the label blank rather than showing "0".
		lbLevel.text = level == 0 ? string.Empty : level.ToString();
		
		// Badges are optional; a skill type other than LEADER or PASSIVE hides both.
		if( goLeaderSkill != null ) 
		{	NGUITools.SetActive(goLeaderSkill,mSkillInfo.skill_type == SkillInfo.SkillType.LEADER ); }
		
		if( goPassiveSkill != null ) 
		{	NGUITools.SetActive(goPassiveSkill, mSkillInfo.skill_type == SkillInfo.SkillType.PASSIVE ); }

		IsSelect = false;
	}
	
	public void OnClick_Skill() 
	{
		CardDetail_Skill.onClickDelegate(this);
	}
}
