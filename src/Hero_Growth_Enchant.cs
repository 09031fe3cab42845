/*
 * Previews an enchant of the main card: each material adds exp from CardEnchantExpTable and gold
 * from CardEnchantPriceTable, and CardLevelTable turns the running total into a resulting level
 * and bar fraction. Shown stats are interpolated between stat[0] and stat[1] by level over
 * max_level. While mIsExpUpdate is set, Update animates the bar toward the result one level at a
 * time. Hero_Growth calls Create once, Set_MainCard on selection, then Set_SubCard and
 * Release_SubCard as materials change; the confirmed request goes out from Callback_Enchant.
 */
using UnityEngine;

public class Hero_Growth_Enchant : MonoBehaviour
{
	[SerializeField]
	private UILabel			lbStatTitle;
	[SerializeField]
	private UILabel			lbStatBefore;
	[SerializeField]
	private UILabel			lbStatAfter;
	[SerializeField]
	private UILabel			lbExp;
	[SerializeField]
	private UIProgressBar	barExp;
	[SerializeField]
	private UIProgressBar	barNextExp;
	[SerializeField]
	private UILabel			lbCost;
	[SerializeField]
	private UIButton		btnEnchant;
	[SerializeField]
	private Transform		tfMaterialRoot;

	private Hero_Growth 	mGrowthUI;
	private UserCardInfo 	mHero;
	/// <summary>
	/// True while the bar animation in Update should run; Set_SubCard sets it, and release,
	/// finishing and sending clear it.
	/// </summary>
	private bool			mIsExpUpdate;
	/// <summary>
	/// Level the chosen materials reach, as computed by CalcAddExp.
	/// </summary>
	private int				mResultLevel;
	/// <summary>
	/// Level the bar animation has reached so far.
	/// </summary>
	private int				mShowLevel;
	/// <summary>
	/// Sum of material exp added on top of the card's AccumExp.
	/// </summary>
	private int				mTotalExp;
	private float			mResultExp;
	/// <summary>
	/// Bar fraction of the current level before any material is added.
	/// </summary>
	private float			mSaveExp;
	private float			mCheckExp;
	/// <summary>
	/// Speed in bar fractions per second, kept between 2 and 10 by Set_SubCard.
	/// </summary>
	private float			mExpSpeed 		= 1.0f;
	private int				mEnchantCost;
	/// <summary>
	/// Count of chosen materials with grade 3 or higher; it picks the confirmation message.
	/// </summary>
	private int				mHave3Grade;

	public void Create(Hero_Growth scGrowth)
	{
		mGrowthUI = scGrowth;

		lbStatTitle.text = string.Format("{0}\n{1}\n{2}\n{3}",
		                                 MessageManager.GetMessage(MessageID.eHero_Level),
		                                 MessageManager.GetMessage(MessageID.eHero_Atk),
		                                 MessageManager.GetMessage(MessageID.eHero_Def),
		                                 MessageManager.GetMessage(MessageID.eHero_Hp));
	}

	public void Clear_UI()
	{
		// Resets the display and all preview state; Set_MainCard relies on this so totals from a
		// previous card do not carry over.
		tfMaterialRoot.localPosition = UIInvert.InvertVector3(new Vector3(-168, 68, 0));

		lbStatBefore.text = "0\n0\n0\n0";
		lbStatAfter.text = "0\n0\n0\n0";
		lbExp.text = "0%";
		barExp.value = 0.0f;
		barNextExp.value = 0.0f;
		lbCost.text = "0";
		btnEnchant.isEnabled = false;
		mIsExpUpdate = false;

		mShowLevel		= 0;
		mResultLevel	= 0;
		mTotalExp 		= 0;
		mExpSpeed		= 1.0f;
		mResultExp 		= 0.0f;
		mSaveExp 		= 0.0f;
		mCheckExp 		= 0.0f;
		mEnchantCost	= 0;
		mHave3Grade		= 0;
	}

	public void Set_MainCard(UserCardInfo main)
	{
		Clear_UI();

		mHero = main;

		CardInfo info = mHero.GetCardInfo;
		CardStatInfo minStat = info.stat[0];
		CardStatInfo maxStat = info.stat[1];

		float exp = CardLevelTable.GetCurrExp(info.grade, main.Level, info.max_level, main.AccumExp); 
		barExp.value = exp;
		lbExp.text = string.Format("{0:0.#}%", exp * 100.0f);

		mSaveExp = exp;
		barNextExp.value = barExp.value;
		mShowLevel = mHero.Level;
		mCheckExp = barExp.value;

		// Example: level 10 of max 40 gives ratio 0.25, so an hp range of 100 to 500 shows 200;
		// the cast truncates.
		float ratio = (float)mHero.Level / info.max_level;
		int minHp = (int) Mathf.Lerp(minStat.hp, maxStat.hp, ratio);
		int minAtk = (int) Mathf.Lerp(minStat.atk, maxStat.atk, ratio);
		int minDef = (int) Mathf.Lerp(minStat.def, maxStat.def, ratio);

		// The before and after columns start equal, and Set_Result later rewrites only the after
		// column.
		lbStatBefore.text = string.Format("{0}/{1}\n{2}\n{3}\n{4}", main.Level,info.max_level, minAtk, minDef, minHp);
		lbStatAfter.text = string.Format("{0}/{1}\n{2}\n{3}\n{4}", main.Level, info.max_level, minAtk, minDef, minHp);
	}

	public bool Set_SubCard(UserCardInfo sub)
	{
		if (mHero == null) {
			return false;
		}

		// Once the preview reaches max_level, more materials would add nothing, so they are
		// refused and Hero_Growth does not add them.
		if (mResultLevel >= mHero.GetCardInfo.max_level) {
			MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eAlready_MaxLevel_Material, 2f);
			return false;
		}

		int exp = CardEnchantExpTable.GetCardEnchantExp(sub.Level, sub.GetCardInfo.grade);
		mTotalExp += exp;
		mResultExp = CardLevelTable.CalcAddExp(mHero.GetCardInfo.grade, mHero.Level, mHero.GetCardInfo.max_level, mTotalExp + mHero.AccumExp, out mResultLevel);

		// Speed grows with the levels still to animate. Example: shown level 5 and result 20 give
		// 15, clamped to 10, so ten bar fills per second; no level gain gives 0, raised to 2, so a
		// half-second fill.
		mExpSpeed = mResultLevel - mShowLevel;

		if (mExpSpeed > 10.0f) {
			mExpSpeed = 10.0f;
		} else if (mExpSpeed < 2.0f) {
			mExpSpeed = 2.0f;
		}

		mEnchantCost += CardEnchantPriceTable.GetCardEnchantPrice(mHero.GetCardInfo.grade, sub.GetCardInfo.grade);
		lbCost.text = Utility.InsertComma(mEnchantCost);

		btnEnchant.isEnabled = true;
		mIsExpUpdate = true;

		if (sub.GetCardInfo.grade >= 3) {
			++mHave3Grade;
		}

		return true;
	}

	public void Release_SubCard(UserCardInfo sub)
	{
		if (mHero == null) {
			return;
		}

		int exp = CardEnchantExpTable.GetCardEnchantExp(sub.Level, sub.GetCardInfo.grade);
		mTotalExp -= exp;
		// Enchanting stays possible while any material exp remains.
		btnEnchant.isEnabled = mTotalExp > 0;

		mResultExp = CardLevelTable.CalcAddExp(mHero.GetCardInfo.grade, mHero.Level, mHero.GetCardInfo.max_level, mTotalExp + mHero.AccumExp, out mResultLevel);

		// At the card's current level the bar may not drop below where the card started, so barExp
		// and the result go back to the saved fraction.
		if (mResultLevel == mHero.Level) {
			barExp.value = mSaveExp;
			if (mResultExp < mSaveExp) {
				mResultExp = mSaveExp;
			}
		}

		// Applied at once with no animation, since mIsExpUpdate is cleared below.
		Set_Result(mResultLevel);

		mEnchantCost -= CardEnchantPriceTable.GetCardEnchantPrice(mHero.GetCardInfo.grade, sub.GetCardInfo.grade);
		lbCost.text = Utility.InsertComma(mEnchantCost);

		mIsExpUpdate = false;

		if (sub.GetCardInfo.grade >= 3) {
			--mHave3Grade;
		}
	}

	/// <summary>
	/// Shows the given level's stats in the after column and puts the bar at mResultExp; when the
	/// shown level changes, the label pops to 1.2 scale and tweens back over half a second.
	/// </summary>
	private void Set_Result(int level)
	{
		barNextExp.value = mResultExp;
		mCheckExp = mResultExp;

		if (mTotalExp > 0) {
			lbExp.text = string.Format("{0:0.#}% (+{1})", barNextExp.value * 100.0f, mTotalExp);
		} else {
			lbExp.text = string.Format("{0:0.#}%", barNextExp.value * 100.0f);
		}

		float ratio = (float)level / mHero.GetCardInfo.max_level;
		int   maxHp  = (int) Mathf.Lerp(mHero.GetCardInfo.stat[0].hp,  mHero.GetCardInfo.stat[1].hp,  ratio);
		int   maxAtk = (int) Mathf.Lerp(mHero.GetCardInfo.stat[0].atk, mHero.GetCardInfo.stat[1].atk, ratio);
		int   maxDef = (int) Mathf.Lerp(mHero.GetCardInfo.stat[0].def, mHero.GetCardInfo.stat[1].def, ratio);
		lbStatAfter.text = string.Format("{0}/{1}\n{2}\n{3}\n{4}", level, mHero.GetCardInfo.max_level, maxAtk, maxDef, maxHp);

		if (mShowLevel != level) {
			lbStatAfter.transform.localScale = Vector3.one * 1.2f;
			TweenScale.Begin(lbStatAfter.gameObject, 0.5f, Vector3.one);
		}

		mShowLevel = level;
	}

	private void Update_AddExp()
	{
		mCheckExp += (Time.deltaTime * mExpSpeed);
		barNextExp.value = mCheckExp;

		// At a full bar with levels still to go, the shown level steps up by one through
		// Set_Result; at the final level the bar holds at 1.
		if (mCheckExp >= 1.0f) {
			if (mResultLevel > mShowLevel) {
				mCheckExp = 0.0f;
				barExp.value = 0.0f;
				barNextExp.value = 0.0f;

				Set_Result(mShowLevel + 1);
			} else {
				mCheckExp = 1.0f;
			}
		}


		// Stops the animation once the final level is shown and the bar has reached the result
		// fraction.
		if (mCheckExp >= mResultExp && mResultLevel <= mShowLevel) {
			mCheckExp = mResultExp;
			barNextExp.value = mResultExp;
			mIsExpUpdate = false;
		}

		if (mTotalExp > 0) {
			lbExp.text = string.Format("{0:0.#}% (+{1})", mCheckExp * 100.0f, mTotalExp);
		} else {
			lbExp.text = string.Format("{0:0.#}%", mCheckExp * 100.0f);
		}
	}

	private void Update()
	{
		if (mIsExpUpdate) {
			Update_AddExp();
		}
	}

	public void Click_Enchant()
	{
		// During the UpgradeHero tutorial the gold check and the confirmation dialog are skipped.
		if(MonoSingleton<TutorialManager>.Instance.IsPlaying(TutorialType.UpgradeHero)){
			Callback_Enchant(true);
			return;
		}

		if (MonoSingleton<UserInfo>.Instance.Gold < mEnchantCost) {
			MonoSingleton<UIManager>.Instance.ShowDialog (MessageID.eNotEnough_Gold, null, false);
			return;
		}

		// Any material of grade 3 or higher switches to a different confirmation message.
		if (mHave3Grade > 0) {
			MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eAsk_HeroUpgrade_3Grade, Callback_Enchant, true);
		} else {
			MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eAsk_HeroEnchant, Callback_Enchant, true);
		}
	}

	private void Callback_Enchant(bool ok)
	{
		if (!ok) {
			return;
		}

		// Finishes the animation at once so the preview shows the final result while the request
		// is pending.
		if (mIsExpUpdate) {
			mIsExpUpdate = false;
			Set_Result(mResultLevel);
		}

		SynthesisCardPacket packet = new SynthesisCardPacket(mHero, mGrowthUI.GetSubCardList);

		MonoSingleton<NetworkManager>.Instance.Send(packet, (Packet p) => {
			SynthesisCardPacket res = new SynthesisCardPacket(p, mHero);

			// Only a successful reply is handed to Hero_Growth.Res_Synthesis_Card, with the
			// server's exp and level; a failure leaves the screen as it is.
			if (res.ErrorCode == ErrorCode.Success && res.Status == 0) {
				if (MonoSingleton<TutorialManager>.Instance.IsTutorialPlaying){
					MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.TutorialUI);
				}

				mGrowthUI.Res_Synthesis_Card(res.CardExp, res.CardLevel);
			}
		});
	}
}
