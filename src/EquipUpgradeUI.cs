/*
 * Drives the equipment upgrade window. SetUI snapshots the chosen equipment, and UpdateUI redraws
 * the name, option rows, cost and auto-upgrade inputs from currEquip. An upgrade click goes
 * through a confirm dialog, which the upgrade tutorial skips, to Req_Upgrade_Equipment, which
 * sends the packet. On a success reply, the Upgrade_Effect coroutine plays an animation and, in
 * auto mode, sends again until a stop condition is met. Upgrade_Result redraws and, on success,
 * animates option values that differ from the snapshot. The flags isNowUpgrade, isAutoUpgrade and
 * isAutoStop are shared by the click handlers, the network callback and the coroutine, and
 * together they decide whether the loop continues.
 */
using System.Collections;
using UnityEngine;

public class EquipUpgradeUI : UIBase
{
	// private members.
	[SerializeField]
	private UITexture			texIcon;
	[SerializeField]
	private UISprite			spFrame;
	[SerializeField]
	private UISprite			spStar;
	[SerializeField]
	private UILabel				lbLevel;
	[SerializeField]
	private UILabel				lbName;
	[SerializeField]
	private UILabel				lbMainOptionName;
	[SerializeField]
	private UILabel				lbMainOptionValue;
	[SerializeField]
	private UILabel[]			lbSubOptionName;
	[SerializeField]
	private UILabel[]			lbSubOptionValue;

	[SerializeField]
	private GameObject			goMainOn;
	[SerializeField]
	private GameObject			goMainOff;
	[SerializeField]
	private GameObject			goSubOn;
	[SerializeField]
	private GameObject			goSubOff;

	[SerializeField]
	private UIToggle			toggleAuto;
	[SerializeField]
	private UIInput				inputGold;
	[SerializeField]
	private UIInput				inputCount;
	[SerializeField]
	private GameObject			goAutoLock;
	[SerializeField]
	private GameObject			goDisableAuto;
	[SerializeField]
	private GameObject			goDisableInputAuto;

	[SerializeField]
	private UILabel				lbCost;
	[SerializeField]
	private UIButton			btnUpgrade;

	[SerializeField]
	private GameObject			goStopUpgrade;

	[SerializeField]
	private Color				optionDefaultColor;
	[SerializeField]
	private Color				optionActiveColor;

	[SerializeField]
	private Animation			animUpgrade;

	private S_EquipInfo			currEquip;
	/// <summary>
	/// Price of the next upgrade, set by SetCost and subtracted from the auto budget in
	/// Upgrade_Effect.
	/// </summary>
	private int					nCost;
	/// <summary>
	/// Gold budget for auto mode; it defaults to all current gold and is clamped by
	/// Submit_AutoGold.
	/// </summary>
	private int					nAutoGold;
	/// <summary>
	/// Target upgrade level at which auto mode stops, kept above the current level.
	/// </summary>
	private int					nAutoCount;
	/// <summary>
	/// True from a success reply until the effect loop ends; Event_ESC and the error branch read
	/// it.
	/// </summary>
	private bool				isNowUpgrade;
	private bool				isAutoUpgrade;
	/// <summary>
	/// Set by Click_StopUpgrade or a stop condition so the running Upgrade_Effect ends the loop
	/// instead of sending another request.
	/// </summary>
	private bool				isAutoStop;
	/// <summary>
	/// Option values from before the last redraw, compared by Animation_OptionUpgrade to find the
	/// rows that changed.
	/// </summary>
	private int					nMainOptionValue;
	private string				strEquipName = string.Empty;
	private int[]				nSubOptionValue = new int[3];

	// public functions.
	public override void Event_ESC()
	{
		// While an upgrade is running, ESC never closes the window; it can only stop an auto loop
		// that has not already been told to stop.
		if (isNowUpgrade)
		{
			if (isAutoUpgrade && !isAutoStop)
			{
				Click_StopUpgrade();
			}
		}
		else
		{
			// The tutorial advances before the window closes.
			if (MonoSingleton<TutorialManager>.Instance.IsPlaying(new TutorialType[] { TutorialType.UpgradeEquip, TutorialType.UpgradeEquip_Main }))
			{
				MonoSingleton<TutorialManager>.Instance.NextTutorial();
			}

			base.Event_ESC();
		}
	}

	public void SetUI(S_EquipInfo info)
	{
		currEquip = info;
		// Values are copied here so the first Upgrade_Result can tell which options rose.
		nMainOptionValue = currEquip.mainOptionValue;
		for (int i = 0; i < 3; i++)
		{
			nSubOptionValue[i] = currEquip.subOptionValue[i];
		}
		// Rank message is offset by rarity: rarity 1 gives eRANK_1, and rarity 3 gives eRANK_1 +
		// 2.
		strEquipName = string.Format("{0}\n({1})", MessageManager.GetMessage(currEquip.equipInfo.name_id), MessageManager.GetMessage(MessageID.eRANK_1 + currEquip.equipInfo.rarity - 1));
		lbName.color = Utility.GetEquipNameColor(info.equipInfo.rarity);

		ImageManager.LoadImage(texIcon, ImageManager.ImageType.EquipIcon, currEquip.equipInfo.icon_name);
		Utility.SetItemStar(spStar, currEquip.equipInfo);
		spFrame.spriteName = currEquip.equipInfo.GetEquipFrame;

		// Auto defaults: the budget is all current gold, and the target is one level up, so
		// upgrade_count 4 gives a target of 5.
		nAutoGold = MonoSingleton<UserInfo>.Instance.Gold;
		nAutoCount = currEquip.upgrade_count + 1;

		UpdateUI();
	}

	private void UpdateUI()
	{
		// The "+n" suffix appears only once the item has been upgraded at least once.
		lbName.text = currEquip.upgrade_count > 0 ? string.Format("{0} +{1}", strEquipName, currEquip.upgrade_count) : strEquipName;
		lbLevel.text = currEquip.upgrade_count > 0 ? "+" + currEquip.upgrade_count : string.Empty;

		SetResultType();
		SetEquipOption();
		SetCost();
		SetAuto();
	}

	private void SetEquipOption()
	{
		string unit = string.Empty;
		// Stat index 4 is shown as a flat number; every other stat gets a percent sign.
		if (currEquip.mainOptionIndex != 4)
		{
			unit = "%";
		}

		lbMainOptionName.text = Utility.GetStatName(currEquip.mainOptionIndex);
		lbMainOptionValue.text = string.Format("+{0:n0}{1}", currEquip.mainOptionValue, unit);

		for (int i = 0; i < 3; i++)
		{
			// A sub option index of 0 marks an empty slot; it shows a message formatted with level
			// 3, 6 or 9 for slots 0, 1 and 2, in the default colour and with no value.
			if (currEquip.subOptionIndex[i] == 0)
			{
				int lockLevel = 3;
				if (i == 1)
				{
					lockLevel = 6;
				}
				else if (i == 2)
				{
					lockLevel = 9;
				}
				lbSubOptionName[i].text = string.Format(MessageManager.GetMessage(MessageID.eEquip_Enchant_Create_Option), lockLevel);
				lbSubOptionName[i].color = optionDefaultColor;
				lbSubOptionValue[i].text = string.Empty;
			}
			else
			{
				unit = string.Empty;
				if (currEquip.subOptionIndex[i] != 4)
				{
					unit = "%";
				}
				lbSubOptionName[i].text = Utility.GetStatName(currEquip.subOptionIndex[i]);
				lbSubOptionName[i].color = optionActiveColor;
				lbSubOptionValue[i].text = string.Format("+{0:n0}{1}", currEquip.subOptionValue[i], unit);
			}
		}
	}

	private void SetResultType()
	{
		NGUITools.SetActive(goMainOn, false);
		NGUITools.SetActive(goMainOff, false);
		NGUITools.SetActive(goSubOn, false);
		NGUITools.SetActive(goSubOff, false);

		// Chooses the indicator pair from the current level: levels 2, 5 and 8 show sub on and
		// main off, 9 shows both on, 10 shows both off, and 0, 1, 3, 4, 6 and 7 show main on and
		// sub off. Any other count leaves all four hidden.
		switch (currEquip.upgrade_count)
		{
		case 0:
		case 1:
		case 3:
		case 4:
		case 6:
		case 7:
			NGUITools.SetActive(goMainOn, true);
			NGUITools.SetActive(goSubOff, true);
			break;
		case 2:
		case 5:
		case 8:
			NGUITools.SetActive(goSubOn, true);
			NGUITools.SetActive(goMainOff, true);
			break;
		case 9:
			NGUITools.SetActive(goMainOn, true);
			NGUITools.SetActive(goSubOn, true);
			break;
		case 10:
			NGUITools.SetActive(goMainOff, true);
			NGUITools.SetActive(goSubOff, true);
			break;
		}
	}

	private void SetCost()
	{
		// At max level only the button is disabled; nCost and the cost label keep their previous
		// values.
		if (currEquip.upgrade_count >= GameInfoTable.MAX_EQUIP_UPGRADE_LEVEL)
		{
			btnUpgrade.isEnabled = false;
		}
		else
		{
			nCost = EquipUpgradePriceTable.GetEquipUpgradePrice(currEquip.equipInfo.grade, currEquip.upgrade_count);
			lbCost.text = Utility.InsertComma(nCost);
			// True when current gold covers the cost: the label is then white and the button
			// enabled, otherwise red and disabled.
			bool isLess = MonoSingleton<UserInfo>.Instance.Gold >= nCost;
			lbCost.color = isLess ? Color.white : Color.red;
			btnUpgrade.isEnabled = isLess;
		}
	}

	private void SetAuto()
	{
		// The auto section is covered at max level, and its inputs are covered and greyed whenever
		// auto mode is off.
		NGUITools.SetActive(goDisableAuto, currEquip.upgrade_count >= GameInfoTable.MAX_EQUIP_UPGRADE_LEVEL);
		NGUITools.SetActive(goDisableInputAuto, !isAutoUpgrade);

		inputGold.activeTextColor = isAutoUpgrade ? Color.white : Color.grey;
		inputCount.activeTextColor = isAutoUpgrade ? Color.white : Color.grey;
		inputGold.label.color = isAutoUpgrade ? Color.white : Color.grey;
		inputCount.label.color = isAutoUpgrade ? Color.white : Color.grey;

		inputGold.value = nAutoGold.ToString();

		// Outside auto mode the target snaps back to the next level; during auto mode the user's
		// target is kept.
		if (isAutoUpgrade == false)
		{
			nAutoCount = currEquip.upgrade_count + 1;
		}

		inputCount.value = nAutoCount.ToString();
	}

	public void Click_Upgrade()
	{
		if (MonoSingleton<TutorialManager>.Instance.IsPlaying(new TutorialType[] { TutorialType.UpgradeEquip, TutorialType.UpgradeEquip_Main }))
		{
			Req_Upgrade_Equipment();
		}
		else
		{
			MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eAsk_Equip_Upgrade,
				(bool ok) =>
				{
					if (ok == false)
						return;

					Req_Upgrade_Equipment();
				}
			);
		}
	}

	public void Click_StopUpgrade()
	{
		// The flag makes the coroutine take its finishing branch after the current animation;
		// clearing the toggle also turns isAutoUpgrade off through Toggle_AutoUpgrade.
		isAutoStop = true;
		MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eMsg_Stop_Auto_Upgrade, 2f);
		toggleAuto.value = false;
		Toggle_AutoUpgrade();
		NGUITools.SetActive(goStopUpgrade, false);
		NGUITools.SetActive(btnUpgrade.gameObject, true);
		MonoSingleton<UIManager>.Instance.Lock("Upgrade", false, 1f);
	}

	private void Req_Upgrade_Equipment()
	{
		// The chat flag stays set for the whole upgrade loop; it is cleared on an error reply or
		// when Upgrade_Effect finishes.
		MonoSingleton<ChattingManager>.Instance.IsDelayMyBroadCast = true;

		UpgradeEquipPacket packet = new UpgradeEquipPacket(currEquip);
		MonoSingleton<NetworkManager>.Instance.Send(packet, (Packet packet2) =>
		{
			UpgradeEquipPacket recv = new UpgradeEquipPacket(packet2, currEquip);
			if (recv.ErrorCode == ServerError.SUCCESS)
			{
				// On a success reply, this Lock call is made only outside auto mode.
				if (isAutoUpgrade == false)
				{
					MonoSingleton<UIManager>.Instance.Lock("Upgrade", false, 1f);
				}

				isAutoStop = false;
				isNowUpgrade = true;
				// While the effect plays, the upgrade button is disabled and the auto controls are
				// locked; in auto mode the stop button replaces the upgrade button.
				btnUpgrade.isEnabled = false;
				NGUITools.SetActive(goAutoLock, true);
				NGUITools.SetActive(goStopUpgrade, toggleAuto.value);
				NGUITools.SetActive(btnUpgrade.gameObject, !toggleAuto.value);
				StartCoroutine(Upgrade_Effect(recv.IsSuccess));

				if (MonoSingleton<TutorialManager>.Instance.IsPlaying(new TutorialType[] { TutorialType.UpgradeEquip, TutorialType.UpgradeEquip_Main }))
				{
					MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.TutorialUI, false);
				}
			}
			else
			{
				MonoSingleton<ChattingManager>.Instance.IsDelayMyBroadCast = false;
				// The UI is restored only if a loop was already running, meaning a repeated auto
				// request failed; a failed first request only clears the chat flag.
				if (isNowUpgrade)
				{
					isNowUpgrade = false;
					MonoSingleton<UIManager>.Instance.UnLock("Upgrade");
					NGUITools.SetActive(btnUpgrade.gameObject, true);
					NGUITools.SetActive(goStopUpgrade, false);
					NGUITools.SetActive(goAutoLock, false);
					SetCost();
				}
			}
		});
	}

	private IEnumerator Upgrade_Effect(bool isSuccess)
	{
		// In auto mode the cost comes out of the local budget and the display clamps at zero. For
		// example, a budget of 500 and a cost of 800 leave nAutoGold at -300, shown as "0".
		if (isAutoUpgrade)
		{
			nAutoGold -= nCost;
			if (nAutoGold < 0)
			{
				inputGold.value = "0";
			}
			else
			{
				inputGold.value = nAutoGold.ToString();
			}
		}
		else
		{
			// Outside auto mode the budget tracks the actual gold.
			nAutoGold = MonoSingleton<UserInfo>.Instance.Gold;
			inputGold.value = nAutoGold.ToString();
		}

		if (isSuccess)
		{
			animUpgrade.Play("equip_upgrade_success");
			MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_heromanage_equip_upgrade_success);
		}
		else
		{
			animUpgrade.Play("equip_upgrade_fail");
			MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_heromanage_equip_upgrade_fail);
		}

		// Waits one frame at a time until the result animation ends.
		while (animUpgrade.isPlaying)
		{
			yield return null;
		}

		// Stop checks run in order. At max level, auto mode is turned off. When the target is
		// reached, the target moves up by one, so target 5 becomes 6. When the budget falls below
		// the cost, the budget is raised to the cost.
		if (isAutoUpgrade == true)
		{
			if (currEquip.upgrade_count == GameInfoTable.MAX_EQUIP_UPGRADE_LEVEL)
			{
				MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eMsg_Max_Upgrade);
				isAutoStop = true;

				isAutoUpgrade = false;
				toggleAuto.value = false;
				Toggle_AutoUpgrade();
			}
			else if (nAutoCount == currEquip.upgrade_count)
			{
				MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eMsg_Gold_Upgrade);
				isAutoStop = true;
				nAutoCount++;
				inputCount.value = nAutoCount.ToString();
			}
			else if (nAutoGold < nCost)
			{
				MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eMsg_Consumption_Gold);
				isAutoStop = true;
				nAutoGold = nCost;
			}
		}

		// The loop continues only if auto mode is still on and nothing set isAutoStop, including a
		// stop click during the animation; otherwise every lock and flag from
		// Req_Upgrade_Equipment is undone.
		if (isAutoStop == false && isAutoUpgrade == true)
		{
			Req_Upgrade_Equipment();
		}
		else
		{
			isNowUpgrade = false;
			MonoSingleton<UIManager>.Instance.UnLock("Upgrade");
			MonoSingleton<ChattingManager>.Instance.IsDelayMyBroadCast = false;
			NGUITools.SetActive(btnUpgrade.gameObject, true);
			NGUITools.SetActive(goStopUpgrade, false);
			NGUITools.SetActive(goAutoLock, false);

			if (MonoSingleton<TutorialManager>.Instance.IsPlaying(new TutorialType[] { TutorialType.UpgradeEquip, TutorialType.UpgradeEquip_Main }))
			{
				MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.TutorialUI, UI_ID.None);
				MonoSingleton<TutorialManager>.Instance.NextTutorial();
			}
		}
	}

	public void Upgrade_Result(int result)
	{
		// Redraws whatever the result was; only a result of 1 counts as success and triggers the
		// option animation and the HeroUI refresh.
		UpdateUI();

		bool isSuccess = result == 1;
		if (isSuccess == true)
		{
			StartCoroutine(Animation_OptionUpgrade());

			HeroUI huRef = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.HeroUI, false) as HeroUI;
			if (huRef != null)
			{
				huRef.GetItem.Res_Upgrade_Equipment();
			}
		}
	}

	private IEnumerator Animation_OptionUpgrade()
	{
		// A changed label is centred and scaled from 2x down to 1x over 0.7 s, and then the
		// snapshot takes the new value, so the next result compares against it.
		if (nMainOptionValue != currEquip.mainOptionValue)
		{
			lbMainOptionName.pivot = UIWidget.Pivot.Center;
			lbMainOptionValue.pivot = UIWidget.Pivot.Center;

			TweenScale ts = TweenScale.Begin(lbMainOptionName.gameObject, 0.7f, Vector3.one);
			ts.method = UITweener.Method.EaseInOut;
			ts.from = Vector3.one * 2f;
			ts = TweenScale.Begin(lbMainOptionValue.gameObject, 0.7f, Vector3.one);
			ts.method = UITweener.Method.EaseInOut;
			ts.from = Vector3.one * 2f;

			nMainOptionValue = currEquip.mainOptionValue;
		}

		for (int i = 0; i < 3; i++)
		{
			if (nSubOptionValue[i] != currEquip.subOptionValue[i])
			{
				lbSubOptionName[i].pivot = UIWidget.Pivot.Center;
				lbSubOptionValue[i].pivot = UIWidget.Pivot.Center;

				TweenScale ts = TweenScale.Begin(lbSubOptionName[i].gameObject, 0.7f, Vector3.one);
				ts.method = UITweener.Method.EaseInOut;
				ts.from = Vector3.one * 2f;
				ts = TweenScale.Begin(lbSubOptionValue[i].gameObject, 0.7f, Vector3.one);
				ts.method = UITweener.Method.EaseInOut;
				ts.from = Vector3.one * 2f;

				nSubOptionValue[i] = currEquip.subOptionValue[i];
			}
		}

		// Waits out the 0.7 s tween, then restores the pivots on every option label, changed or
		// not.
		yield return new WaitForSeconds(0.7f);

		lbMainOptionName.pivot = UIInvert.PivotLeft;
		lbMainOptionValue.pivot = UIInvert.PivotRight;

		for (int i = 0; i < 3; i++)
		{
			lbSubOptionName[i].pivot = UIInvert.PivotLeft;
			lbSubOptionValue[i].pivot = UIInvert.PivotRight;
		}
	}

	public void Toggle_AutoUpgrade()
	{
		// Both the toggle callback and the stop and max-level paths use this to keep isAutoUpgrade
		// and the inputs in step with the toggle.
		isAutoUpgrade = toggleAuto.value;
		SetAuto();
	}

	public void Submit_AutoGold()
	{
		// Input that fails to parse becomes 0. The value is then clamped to current gold first,
		// then raised to the cost. With gold 1000 and cost 300, "50" becomes 300 and "5000"
		// becomes 1000.
		int.TryParse(inputGold.value, out nAutoGold);
		if (nAutoGold > MonoSingleton<UserInfo>.Instance.Gold)
		{
			nAutoGold = MonoSingleton<UserInfo>.Instance.Gold;
		}
		else if (nAutoGold < nCost)
		{
			nAutoGold = nCost;
		}

		inputGold.value = nAutoGold.ToString();
	}

	public void Submit_AutoCount()
	{
		int count;
		int.TryParse(inputCount.value, out count);
		// A target is accepted only if it is above the current level and at most the max level. At
		// level 3 with max 10, "7" is accepted, while "2" or unparsable text redisplays the old
		// target.
		if (count <= currEquip.upgrade_count || count > GameInfoTable.MAX_EQUIP_UPGRADE_LEVEL)
		{
			count = nAutoCount;
		}
		else
		{
			nAutoCount = count;
		}

		inputCount.value = nAutoCount.ToString();
	}
}
