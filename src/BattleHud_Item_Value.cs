/*
 * Shows one floating battle number or label. A caller first passes a callback to Set_Transform,
 * then calls one Show method. That method hides every child label, turns on only what it needs,
 * and restarts the Animator from the start. EndAnimation hands this same item back to the
 * callback, and Update holds the animation still while Time.timeScale is zero.
 */
using System;
using UnityEngine;

public class BattleHud_Item_Value : MonoBehaviour
{
	[SerializeField]
	private Transform tfDamage;

	[SerializeField]
	private UIWidget widgetDamage;

	[SerializeField]
	private Animator animDamage;

	[SerializeField]
	private ImageFont imfValue;

	[SerializeField]
	private ImageFont imfCritical;

	[SerializeField]
	private UILabel lbBuff;

	[SerializeField]
	private UILabel lbDebuff;

	[SerializeField]
	private UILabel lbValueExtra;

	[SerializeField]
	private UILabel lbValueHeal;

	[SerializeField]
	private GameObject goSkillName;

	[SerializeField]
	private UILabel lbSkillName;

	[SerializeField]
	private UITexture texSkillIcon;

	/// <summary>
	/// Stored by Set_Transform and called with this instance by EndAnimation; while it is null,
	/// EndAnimation does nothing.
	/// </summary>
	private Action<BattleHud_Item_Value> Callback;

	public bool SetAnimEnable
	{
		set
		{
			animDamage.enabled = value;
		}
	}

	/// <summary>
	/// Starts the widget fully transparent. For any type other than 0, enemy hits get scale 1.2 and
	/// others get 1; with type 0 the scale from the previous use stays.
	/// </summary>
	public void Set_Transform(Action<BattleHud_Item_Value> callback, bool isEnemy, int key, int type)
	{
		Callback = callback;
		widgetDamage.alpha = 0f;
		if (type != 0)
		{
			tfDamage.localScale = ((!isEnemy) ? Vector3.one : (Vector3.one * 1.2f));
		}
	}

	/// <summary>
	/// Each Show method calls this first, so labels turned on by an earlier call on the same item
	/// don't stay visible beside the new ones.
	/// </summary>
	public void CloseAllLabel()
	{
		NGUITools.SetActive(imfValue.gameObject, false);
		NGUITools.SetActive(imfCritical.gameObject, false);
		NGUITools.SetActive(lbValueExtra.gameObject, false);
		NGUITools.SetActive(lbValueHeal.gameObject, false);
		NGUITools.SetActive(lbBuff.gameObject, false);
		NGUITools.SetActive(lbDebuff.gameObject, false);
		NGUITools.SetActive(goSkillName, false);
	}

	/// <summary>
	/// eNormal shows the plain number and eCritical shows the critical font. eImmune, eShield and
	/// eMiss show the plain number plus a state text in lbValueExtra. Any other type shows no label
	/// but still plays the animation.
	/// </summary>
	public void ShowDamage(DamageType type, int damage)
	{
		CloseAllLabel();
		if (type == DamageType.eNormal)
		{
			NGUITools.SetActive(imfValue.gameObject, true);
			imfValue.SetValue(damage, "text_dmg");
		}
		else if (type == DamageType.eCritical)
		{
			NGUITools.SetActive(imfCritical.gameObject, true);
			imfCritical.SetValue(damage, "text_cri");
		}
		else if (type == DamageType.eImmune)
		{
			NGUITools.SetActive(imfValue.gameObject, true);
			imfValue.SetValue(damage, "text_dmg");
			NGUITools.SetActive(lbValueExtra.gameObject, true);
			lbValueExtra.text = MessageManager.GetMessage(MessageID.eState_Immune);
		}
		else if (type == DamageType.eShield)
		{
			NGUITools.SetActive(imfValue.gameObject, true);
			imfValue.SetValue(damage, "text_dmg");
			NGUITools.SetActive(lbValueExtra.gameObject, true);
			lbValueExtra.text = MessageManager.GetMessage(MessageID.eState_Shield);
		}
		else if (type == DamageType.eMiss)
		{
			NGUITools.SetActive(imfValue.gameObject, true);
			imfValue.SetValue(damage, "text_dmg");
			NGUITools.SetActive(lbValueExtra.gameObject, true);
			lbValueExtra.text = MessageManager.GetMessage(MessageID.eState_Miss);
		}
		animDamage.enabled = true;
		// A normalized time of 0 restarts the clip from its start, even if it is already playing.
		animDamage.Play("damage_anim", 0, 0f);
	}

	public void ShowHeal(int value)
	{
		CloseAllLabel();
		NGUITools.SetActive(imfValue.gameObject, true);
		// ShowHealName moves this font 15 units down, so the position is reset here.
		imfValue.transform.localPosition = Vector3.zero;
		imfValue.SetValue(value, "text_re");
		animDamage.enabled = true;
		animDamage.Play("damage_anim", 0, 0f);
	}

	public void ShowHealName(int value, string skillName)
	{
		CloseAllLabel();
		NGUITools.SetActive(imfValue.gameObject, true);
		imfValue.transform.localPosition = Vector3.down * 15f;
		imfValue.SetValue(value, "text_re");
		NGUITools.SetActive(lbValueHeal.gameObject, true);
		lbValueHeal.text = skillName;
		animDamage.enabled = true;
		animDamage.Play("damage_anim", 0, 0f);
	}

	public void ShowBuff(SkillSubInfo subInfo, SubSkillType type, bool critical)
	{
		CloseAllLabel();
		// Only BUFF uses lbBuff, placed 8 units down. Every other buff_type uses lbDebuff, placed
		// 30 units down, or 60 when critical.
		UILabel buffLabel = (subInfo.buff_type == SkillSubInfo.BuffType.BUFF) ? lbBuff : lbDebuff;
		buffLabel.text = MessageManager.GetMessage(subInfo.name_id);
		NGUITools.SetActive(buffLabel.gameObject, true);
		if (subInfo.buff_type == SkillSubInfo.BuffType.BUFF)
		{
			buffLabel.transform.localPosition = Vector3.down * 8f;
		}
		else
		{
			buffLabel.transform.localPosition = (critical ? (Vector3.down * 60f) : (Vector3.down * 30f));
		}
		animDamage.enabled = true;
		animDamage.Play("damage_anim", 0, 0f);
	}

	public void ShowSubEffectName(bool isBuff, string skillName)
	{
		CloseAllLabel();
		if (isBuff)
		{
			lbBuff.text = skillName;
			lbBuff.transform.localPosition = Vector3.zero;
			NGUITools.SetActive(lbBuff.gameObject, true);
		}
		else
		{
			lbDebuff.text = skillName;
			lbDebuff.transform.localPosition = Vector3.zero;
			NGUITools.SetActive(lbDebuff.gameObject, true);
		}
		animDamage.enabled = true;
		animDamage.Play("damage_anim", 0, 0f);
	}

	public void ShowSKillName(string skillName, string skillIcon)
	{
		CloseAllLabel();
		NGUITools.SetActive(goSkillName, true);
		lbSkillName.text = skillName;
		ImageManager.LoadImage(texSkillIcon, ImageManager.ImageType.SkillIcon, skillIcon);
		animDamage.enabled = true;
		// Unlike the other Show methods, this plays the "show_skillname" state.
		animDamage.Play("show_skillname", 0, 0f);
	}

	public void ShowResistance()
	{
		CloseAllLabel();
		lbBuff.text = MessageManager.GetMessage(MessageID.eState_Resistance);
		lbBuff.transform.localPosition = Vector3.zero;
		NGUITools.SetActive(lbBuff.gameObject, true);
		animDamage.enabled = true;
		animDamage.Play("damage_anim", 0, 0f);
	}

	private void EndAnimation()
	{
		if (Callback != null)
		{
			Callback(this);
		}
	}

	private void Update()
	{
		if (animDamage.enabled)
		{
			// Speed is 0 only when timeScale is exactly 0; timeScale 0.5, for example, still gives
			// speed 1.
			animDamage.speed = ((Time.timeScale == 0f) ? 0 : 1);
		}
	}
}
