/*
 * Shows one hero card's portrait, star grade, level, limit-break count and HP bar during an
 * adventure. SetHero must run first, because SetHP, LevelUp and Click_Card all read the card it
 * stores. HP values come from AdventureManager's lists rather than from the card itself.
 */
using UnityEngine;

public class Adventure_Info_Hero : MonoBehaviour {
	/// <summary>
	/// 캐릭터 이미지
	/// </summary>
	[SerializeField]
	UITexture texPortrait;
	/// <summary>
	/// 캐릭터 등급
	/// </summary>
	[SerializeField]
	UISprite spStar;
	/// <summary>
	/// 레벨 텍스트
	/// </summary>
	[SerializeField]
	UILabel lbLevel;
	/// <summary>
	/// 체력바
	/// </summary>
	[SerializeField]
	UIProgressBar barHP;
	/// <summary>
	/// 레벨업 이미지
	/// </summary>
	[SerializeField]
	UISprite spLevelUp;
	/// <summary>
	/// 캐릭터 사망시 표시되는 오브젝트
	/// </summary>
	[SerializeField]
	GameObject goDisalbe;
	/// <summary>
	/// 한계돌파
	/// </summary>
	[SerializeField]
	UILabel lbBreakLimit;
	
	/// <summary>
	/// Card set by SetHero and reused by the other methods; null until SetHero has run.
	/// </summary>
	UserCardInfo currInfo;

	public void SetHero(UserCardInfo info) {
		currInfo = info;
		NGUITools.SetActive(texPortrait.gameObject, true);

		ImageManager.LoadImage(texPortrait, ImageManager.ImageType.Hero_Mini, info.GetCardInfo.image_name);
		Utility.SetCardStar(spStar, info.GetCardInfo, 0);

		lbLevel.text = info.Level.ToString();

		// The label appears only for a positive count, so a card with no limit breaks shows no
		// "0".
		bool isBreakLimit = info.BreakLimitCount > 0;
		NGUITools.SetActive(lbBreakLimit.gameObject, isBreakLimit);
		if (isBreakLimit) {
			lbBreakLimit.text = info.BreakLimitCount.ToString();
		}
	}

	public void SetHP(int key) {
		// An empty max-HP list shows a full bar.
		if (MonoSingleton<AdventureManager>.Instance.CardMaxHpList.Count == 0) {
			barHP.value = 1f;
		} else {
			int currentCardHp = MonoSingleton<AdventureManager>.Instance.CardHPList[key];
			if (currentCardHp == 0) {
				barHP.value = 0f;
				NGUITools.SetActive(goDisalbe, true);
			} else {
				int maxCardHp = MonoSingleton<AdventureManager>.Instance.CardMaxHpList[currInfo.UniqueIndex];
				// Current and max HP are looked up under different keys. For example, 30 of 120
				// gives 0.25.
				float deltaHp = (float)currentCardHp / (float)maxCardHp;
				barHP.value = deltaHp;
				NGUITools.SetActive(goDisalbe, false);
			}
		}
	}

	/// <summary>
	/// 레벨업
	/// </summary>
	public void LevelUp() {
		barHP.value = 1f;
		lbLevel.text = currInfo.Level.ToString();
		
		// The sprite rises from 20 below to 20 above over one second. The fade starts 0.5 seconds
		// in and lasts 0.5 seconds, so both tweens end together.
		TweenPosition tweenPos = TweenPosition.Begin(spLevelUp.gameObject, 1f, Vector3.up * 20f);
		tweenPos.from = Vector3.down * 20f;
		tweenPos.method = UITweener.Method.EaseInOut;
		
		spLevelUp.alpha = 1f;
		TweenAlpha tweenAlpha = TweenAlpha.Begin(spLevelUp.gameObject, 0.5f, 0f);
		tweenAlpha.from = 1f;
		tweenAlpha.delay = 0.5f;
		tweenAlpha.method = UITweener.Method.EaseInOut;
	}

	public void Click_Card() {
		var ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.CardDetailUI, UI_ID.None) as CardDetailUI;
		ui.SetHero(true, currInfo, transform, true);
	}
}
