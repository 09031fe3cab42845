/*
 * Skill-enchant panel of HeroUI for its main card. Set_UI creates the panel on first use, then
 * shows an empty state or fills three skill buttons and selects the first. Toggle_SelectSkill
 * switches the shown skill's details and material cost. Click_SkillEnchant sends the upgrade; on
 * success Res_Upgrade_Skill_Level starts the result animation. Click_ResultOK raises the level
 * locally and refreshes, and End_ResultEvent hides the result and clears IsPlaying.
 */
using UnityEngine;

public class Hero_Skill : MonoBehaviour
{
	private HeroUI mHeroUI;

	[SerializeField]
	private Card_Deck mainCard;

	[SerializeField]
	private GameObject goEmpty;

	[SerializeField]
	private UISprite spStuff;

	[SerializeField]
	private UILabel lbHave;

	[SerializeField]
	private UILabel lbNeed;

	[SerializeField]
	private GameObject goBaseRoot;

	private Hero_Skill_Skill[] mSkillItems;

	private Hero_Skill_Skill mSelectSkill;

	[SerializeField]
	private UIScrollView svSkillInfo;

	[SerializeField]
	private GameObject goSkillRoot;

	[SerializeField]
	private GameObject goSkillUpValueRoot;

	[SerializeField]
	private UILabel lbSkillName;

	[SerializeField]
	private UILabel lbSkillCooltime;

	[SerializeField]
	private UILabel lbSkillDesc;

	private UILabel[] mUpvalues;

	[SerializeField]
	private UILabel lbPrevLevel;

	[SerializeField]
	private UILabel lbNextLevel;

	[SerializeField]
	private UILabel lbCost;

	[SerializeField]
	private UIButton btnEncahnt;

	[SerializeField]
	private SwitchAnimation animEffect;

	[SerializeField]
	private Result_SkillEnchant scResult;

	[SerializeField]
	private UITexture texSkillIcon;

	private int mUpgradeCost;

	private Color mOriginalColor;

	/// <summary>
	/// True from the start of the upgrade result until End_ResultEvent.
	/// </summary>
	private bool isPlaying;

	private bool mIsInit;

	public bool IsPlaying
	{
		get
		{
			return this.isPlaying;
		}
	}

	/// <summary>
	/// Runs once, from the first Set_UI; HeroUI must already exist. The label's starting color is
	/// kept so the owned count can turn back from red.
	/// </summary>
	private void Create()
	{
		this.mIsInit = true;
		this.mHeroUI = (MonoSingleton<UIManager>.Instance.GetUI(UI_ID.HeroUI, false) as HeroUI);
		this.mSkillItems = this.goSkillRoot.GetComponentsInChildren<Hero_Skill_Skill>(true);
		this.mUpvalues = this.goSkillUpValueRoot.GetComponentsInChildren<UILabel>(true);
		this.mOriginalColor = this.lbHave.color;
	}

	public void Set_UI()
	{
		if (!this.mIsInit)
		{
			this.Create();
		}
		// The selection resets so Update_SkillItem starts from a clean state and selects slot 0.
		this.mSelectSkill = null;
		this.mHeroUI.GetSlot.SetSlotType(HeroSlotViewType.ALL);
		if (this.mHeroUI.MainCard == null)
		{
			NGUITools.SetActive(this.goBaseRoot, false);
			NGUITools.SetActive(this.mainCard.gameObject, false);
			NGUITools.SetActive(this.goEmpty, true);
			this.spStuff.spriteName = string.Empty;
			this.lbNeed.text = "/0";
			this.lbHave.text = "0";
		}
		else
		{
			this.Set_MainCard();
		}
	}

	public void Set_MainCard()
	{
		this.mainCard.SetCard(this.mHeroUI.MainCard.UniqueIndex, false, true);
		this.mHeroUI.GetSlot.UpdateSlot();
		NGUITools.SetActive(this.mainCard.gameObject, true);
		NGUITools.SetActive(this.goEmpty, false);
		this.Update_SkillItem();
		this.Update_Stuff();
	}

	private void Update_SkillItem()
	{
		UserCardInfo mainCard = this.mHeroUI.MainCard;
		NGUITools.SetActive(this.goBaseRoot, true);
		// Assumes exactly three skill slots and at least three Hero_Skill_Skill children. A slot
		// whose skill index has no table entry is hidden.
		for (int i = 0; i < 3; i++)
		{
			int skillIndex = mainCard.SkillIndex[i];
			SkillInfo skillInfo = SkillTable.GetSkillInfo(skillIndex);
			if (skillInfo != null)
			{
				this.mSkillItems[i].SetSkill(i, skillInfo, mainCard.SkillLevel[i]);
				NGUITools.SetActive(this.mSkillItems[i].gameObject, true);
				this.mSkillItems[i].SetOn = false;
			}
			else
			{
				NGUITools.SetActive(this.mSkillItems[i].gameObject, false);
			}
		}
		if (this.mSelectSkill != null)
		{
			this.mSelectSkill.SetOn = false;
		}
		this.mSelectSkill = this.mSkillItems[0];
		this.mSelectSkill.SetOn = true;
		this.Update_SelectSkill();
	}

	private void Update_SelectSkill()
	{
		if (this.mSelectSkill == null)
		{
			return;
		}
		this.lbSkillName.text = this.mSelectSkill.GetSkillInfo.GetSkillName;
		if (this.mSelectSkill.GetSkillInfo.skill_type == SkillInfo.SkillType.PASSIVE)
		{
			this.lbSkillCooltime.text = MessageManager.GetMessage(MessageID.eNormal_Skill_Passive);
		}
		else if (this.mSelectSkill.GetSkillInfo.skill_type == SkillInfo.SkillType.LEADER)
		{
			this.lbSkillCooltime.text = MessageManager.GetMessage(MessageID.eHero_LeaderSkill);
		}
		else
		{
			this.lbSkillCooltime.text = MessageManager.GetMessage(MessageID.eNormal_Skill_Cool_3, new object[]
			{
				this.mSelectSkill.GetSkillInfo.cooldown
			});
		}
		this.lbSkillDesc.text = MessageManager.GetSkillTooltip(this.mSelectSkill.GetSkillInfo, 1);
		// Seven rows describe upgrades for levels 2 to 8. A row is white once reached: at level 3,
		// GetLevel-1 = 2 > i holds for i = 0 and 1, so Lv2 and Lv3 are white and the rest gray.
		for (int i = 0; i < 7; i++)
		{
			SkillInfo.UpgradeInfo upgradeInfo = this.mSelectSkill.GetSkillInfo.upgradeInfo[i];
			if (upgradeInfo.option_type == SkillInfo.SkillOptionType.None)
			{
				NGUITools.SetActive(this.mUpvalues[i].gameObject, false);
			}
			else
			{
				NGUITools.SetActive(this.mUpvalues[i].gameObject, true);
				string optionText = MessageManager.GetMessage(upgradeInfo.text_id, new object[]
				{
					upgradeInfo.value
				});
				string levelText = MessageManager.GetMessage(MessageID.eFriend_Lv, new object[]
				{
					i + 2
				});
				this.mUpvalues[i].text = string.Format("{0} : {1}", levelText, optionText);
				if (this.mSelectSkill.GetLevel - 1 > i)
				{
					this.mUpvalues[i].color = Color.white;
				}
				else
				{
					this.mUpvalues[i].color = Color.gray;
				}
			}
		}
		this.svSkillInfo.ResetPosition();
	}

	/// <summary>
	/// Reads the selected skill's slot, so mSelectSkill must be set. If the enchant item is missing
	/// from the table, it returns early and leaves the labels as they were.
	/// </summary>
	private void Update_Stuff()
	{
		UserCardInfo mainCard = this.mHeroUI.MainCard;
		int arrayNum = this.mSelectSkill.GetArrayNum;
		CardSkillData cardSkillData = mainCard.GetCardInfo.skill_data[arrayNum];
		int level = mainCard.SkillLevel[arrayNum];
		ItemInfo itemInfo = ItemTable.GetItemInfo(mainCard.GetCardInfo.skill_enchant_item_index);
		if (itemInfo == null)
		{
			return;
		}
		this.spStuff.spriteName = itemInfo.icon_name;
		// At max level the panel shows Max, zero counts and cost, and a disabled button.
		if (level >= cardSkillData.skill_maxup)
		{
			this.lbPrevLevel.text = MessageManager.GetMessage(MessageID.eFriend_Lv, new object[]
			{
				MessageManager.GetMessage(MessageID.eMain_Max)
			});
			NGUITools.SetActive(this.lbNextLevel.gameObject, false);
			this.lbHave.text = "0";
			this.lbNeed.text = "/0";
			this.mUpgradeCost = 0;
			this.lbCost.text = this.mUpgradeCost.ToString();
			this.btnEncahnt.isEnabled = false;
		}
		else
		{
			this.lbPrevLevel.text = MessageManager.GetMessage(MessageID.eFriend_Lv, new object[]
			{
				level
			});
			this.lbNextLevel.text = MessageManager.GetMessage(MessageID.eFriend_Lv, new object[]
			{
				level + 1
			});
			NGUITools.SetActive(this.lbNextLevel.gameObject, true);
			// Gold cost is for the next level. The material need uses index level-1, so a level 1
			// skill reads entry 0.
			this.mUpgradeCost = SkillUpgradeCostTable.GetSkillUpgradeCost(level + 1);
			this.lbCost.text = this.mUpgradeCost.ToString();
			int needCount = mainCard.GetCardInfo.skill_enchant_item_count[level - 1];
			int itemCount = MonoSingleton<UserInfo>.Instance.GetItemCount(itemInfo.index);
			if (itemCount == 0)
			{
				this.lbHave.text = "0";
				this.btnEncahnt.isEnabled = false;
				this.lbHave.color = Color.red;
			}
			else
			{
				this.lbHave.text = itemCount.ToString();
				// The button depends only on materials here; gold is checked on click.
				if (itemCount >= needCount)
				{
					this.btnEncahnt.isEnabled = true;
					this.lbHave.color = this.mOriginalColor;
				}
				else
				{
					this.btnEncahnt.isEnabled = false;
					this.lbHave.color = Color.red;
				}
			}
			this.lbNeed.text = "/" + needCount.ToString();
		}
	}

	public void Release_MainCard()
	{
		this.mHeroUI.MainCard = null;
		this.Set_UI();
	}

	public void Click_Stuff_Icon()
	{
		StuffUI stuffUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.StuffUI, UI_ID.None) as StuffUI;
		stuffUI.Set_UI(StuffUI.UI_TYPE.SKILL_UP);
	}

	public void Toggle_SelectSkill(Hero_Skill_Skill select)
	{
		if (this.mSelectSkill == select)
		{
			return;
		}
		if (this.mSelectSkill != null)
		{
			this.mSelectSkill.SetOn = false;
		}
		this.mSelectSkill = select;
		this.mSelectSkill.SetOn = true;
		this.Update_SelectSkill();
		this.Update_Stuff();
	}

	public void Click_SkillEnchant()
	{
		// Checks gold against mUpgradeCost before sending.
		if (MonoSingleton<UserInfo>.Instance.Gold < this.mUpgradeCost)
		{
			MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eNotEnough_Gold, null, false);
			return;
		}
		UpgradeSkillLevelPacket packet = new UpgradeSkillLevelPacket(this.mHeroUI.MainCard, this.mSelectSkill.GetArrayNum);
		MonoSingleton<NetworkManager>.Instance.Send(packet, delegate(Packet response)
		{
			UpgradeSkillLevelPacket upgradeSkillLevelPacket = new UpgradeSkillLevelPacket(response);
			if (upgradeSkillLevelPacket.ErrorCode == 0)
			{
				this.Res_Upgrade_Skill_Level();
			}
		});
	}

	public void Res_Upgrade_Skill_Level()
	{
		int arrayNum = this.mSelectSkill.GetArrayNum;
		this.isPlaying = true;
		int skillIndex = this.mHeroUI.MainCard.SkillIndex[arrayNum];
		// The level has not changed yet, so the result shows level to level+1.
		int level = this.mHeroUI.MainCard.SkillLevel[arrayNum];
		int skill_maxup = this.mHeroUI.MainCard.GetCardInfo.skill_data[arrayNum].skill_maxup;
		this.scResult.SetUI(skillIndex, level, level + 1, skill_maxup);
		NGUITools.SetActive(this.scResult.gameObject, true);
		SkillInfo skillInfo = SkillTable.GetSkillInfo(skillIndex);
		if (skillInfo != null)
		{
			ImageManager.LoadImage(this.texSkillIcon, ImageManager.ImageType.SkillIcon, skillInfo.skill_icon);
		}
		// The icon starts at the selected skill's icon and tweens to zero over one second.
		this.texSkillIcon.transform.position = this.mSkillItems[arrayNum].GetIconPos();
		TweenPosition.Begin(this.texSkillIcon.gameObject, 1f, Vector3.zero).method = UITweener.Method.EaseInOut;
		this.animEffect.Play("Skill_Inchant", 0f);
		MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_heromanage_skill_syn);
	}

	public void Click_ResultOK()
	{
		int arrayNum = this.mSelectSkill.GetArrayNum;
		this.animEffect.Play("Skill_Inchant_Finish", 0f);
		// The stored skill level rises only here, when the result is confirmed, not in the network
		// response handler. The button label and the panel are then refreshed from the new value.
		this.mHeroUI.MainCard.SkillLevel[arrayNum]++;
		this.mSelectSkill.SetLevel = this.mHeroUI.MainCard.SkillLevel[arrayNum];
		this.Update_SelectSkill();
		this.Update_Stuff();
	}

	public void End_ResultEvent()
	{
		NGUITools.SetActive(this.scResult.gameObject, false);
		this.isPlaying = false;
	}

	public void ShowTooltip_Stuff(Transform tf)
	{
		// With no main card the tooltip is hidden, because there is no item to describe.
		if (this.mHeroUI.MainCard == null)
		{
			UITooltip.Hide();
			return;
		}
		ItemInfo itemInfo = ItemTable.GetItemInfo(this.mHeroUI.MainCard.GetCardInfo.skill_enchant_item_index);
		UITooltip.ShowItemText(itemInfo.GetItemName, itemInfo.GetTooltip, tf);
	}
}
