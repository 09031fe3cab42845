/*
 * Fills one card's row on the adventure result screen and animates its experience bar. SetExp sets
 * the thumbnail, stars, level, gained-exp label, badges and limit-break count. When exp was
 * gained, it places the bar at the pre-gain fill and records the target level and fill.
 * Play_ExpAnim must follow SetExp: after an optional delay it starts the Update-driven fill.
 * Update_AddExp advances the bar by half a bar per second, wrapping to zero once per level until
 * the target is reached.
 */
using UnityEngine;
using System.Collections;

public class AdventureResult_Exp : MonoBehaviour
{	
	// UIコンポーネント
	[SerializeField] private UITexture texThumnail;
	[SerializeField] private UISprite spStar;
	[SerializeField] private UILabel lbLevel;
	[SerializeField] private UILabel lbAddExp;
	[SerializeField] private GameObject goLevelup;
	[SerializeField] private GameObject goMaxLevel;
	[SerializeField] private UIProgressBar barExp;
	[SerializeField] private UILabel lbBreakLimit;	
	
	private bool isExpUpdate;
	/// <summary>
	/// Exp shown for this row after the max-level rule in SetExp; Play_ExpAnim starts the bar
	/// animation only when it is positive.
	/// </summary>
	private int saveAddExp;
	private float checkExp;	
	private float resultExp;
	private int resultLevel;
	private int showLevel;
	
	// CardInfoに基づきUI更新
	public void SetExp (UserCardInfo userCard, bool isLevelup, int addExp)
	{	
		// カード画像
		ImageManager.LoadHeroMiniImage(texThumnail, userCard.CardIndex);
		// 星表示
		Utility.SetCardStar(spStar, userCard.GetCardInfo, 0);
		// レベル
		lbLevel.text = userCard.Level.ToString();
		
		NGUITools.SetActive(goLevelup, false);
		NGUITools.SetActive(goMaxLevel, false);		
		lbAddExp.text = string.Empty;
		
		if (addExp > 0) { lbAddExp.text = "+" + addExp; }
		
		// レベルアップ演出
		if (userCard.Level == userCard.GetCardInfo.max_level) {
			// レベルMAX表示
			NGUITools.SetActive(goMaxLevel, true);
			
			if (!isLevelup) {
				// レベルアップしなかった時はレベル最大でExpを表示しない
				addExp = 0;
				lbAddExp.text = string.Empty;
			}
		} else { NGUITools.SetActive(goLevelup, isLevelup); }
		
		// 限界突破
		bool isBreakLimit = userCard.BreakLimitCount > 0;		
		NGUITools.SetActive(lbBreakLimit.gameObject, isBreakLimit);
		if (isBreakLimit) { lbBreakLimit.text = userCard.BreakLimitCount.ToString(); }
		
		// 獲得経験値バー
		saveAddExp = addExp;
		isExpUpdate = false;
		
		if (addExp > 0) {
			int updateLevel = 1;
			// The bar starts at the fill for AccumExp minus addExp, and showLevel starts at the
			// level CalcAddExp reports through updateLevel for that amount.
			barExp.value = CardLevelTable.CalcAddExp(userCard.GetCardInfo.grade, 1, userCard.GetCardInfo.max_level, 
				                                    userCard.AccumExp - addExp, out updateLevel);
			showLevel = updateLevel;
			checkExp = barExp.value;
			resultLevel = userCard.Level;
			resultExp = CardLevelTable.GetCurrExp(userCard.GetCardInfo.grade, userCard.Level, userCard.GetCardInfo.max_level, userCard.AccumExp);
		}
		else {
			barExp.value = CardLevelTable.GetCurrExp(userCard.GetCardInfo.grade, userCard.Level, userCard.GetCardInfo.max_level, userCard.AccumExp);
		}
	}
	
	public IEnumerator Play_ExpAnim (float delay)
	{
		if (delay > 0.0f) {
			yield return new WaitForSeconds(delay);
		}
		
		// 経験値をUpdateで表示
		if (saveAddExp > 0) {
			isExpUpdate = true;
		}
	}

	private void Update_AddExp ()
	{
		checkExp += Time.deltaTime * 0.5f;
		barExp.value = checkExp;

		// Example: showLevel 3 and resultLevel 5 make the bar wrap twice, then fill on level 5. At
		// the target level the fill holds at 1 until the final check below.
		if (checkExp >= 1.0f) {
			if (resultLevel > showLevel) {
				checkExp = 0.0f;
				barExp.value = 0.0f;
				showLevel++;
			}
			else {
				checkExp = 1.0f;
			}
		}
		
		// Final
		if (checkExp >= resultExp && resultLevel <= showLevel) {
			checkExp = resultExp;
			isExpUpdate = false;
		}
	}
	
	// Update関数
	private void Update ()
	{	
		if (isExpUpdate) {
			Update_AddExp();	
		}	
	}
}
