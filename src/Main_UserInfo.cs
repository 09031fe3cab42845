/*
 * Fills the player header on the main screen from UserInfo: leader portrait, nickname, level,
 * friend points, experience bar and VIP badge. UpdateUI sets all of these and starts a coroutine
 * that rewrites the friend-point label every second.
 */
using UnityEngine;
using System.Collections;

public class Main_UserInfo : MonoBehaviour
{
	[SerializeField] UITexture userTex;
	
	[SerializeField] UILabel lbName;
	[SerializeField] UILabel lbLevel;
	[SerializeField] UILabel lbExp;
	[SerializeField] UILabel lbFP;

	[SerializeField] UIProgressBar barExp;

	[SerializeField] GameObject goVipOn;
	[SerializeField] GameObject goVipOff;
	[SerializeField] UISprite spVipOn;
	[SerializeField] UILabel lbVipTip;
	
	public void UpdateUI(UserCardInfo leaderInfo)
	{
		//사용자 정보
		string name = (leaderInfo != null) ? leaderInfo.GetCardInfo.image_name : "noname";
		// When leaderInfo is null, the portrait loads the image named noname.
		ImageManager.LoadImage(userTex, ImageManager.ImageType.Hero_Mini, name);
		lbName.text = MonoSingleton<UserInfo>.Instance.NickName;
		lbLevel.text = MonoSingleton<UserInfo>.Instance.Level.ToString();
		lbFP.text = string.Format("{0}/{1}", MonoSingleton<UserInfo>.Instance.FP, GameInfoTable.MAX_FP);
		Update_Exp();
		Update_VIP();

		StartCoroutine(UpdateFP());
	}

	public void Update_Exp()
	{
		//경험치 바 정보
		float exp = PcLevelTable.GetCurrExp(MonoSingleton<UserInfo>.Instance.Level, MonoSingleton<UserInfo>.Instance.TotalExp);
		// The value is a fraction that also drives the bar. E.g. 0.4567 shows 45.7% with the
		// optional one-decimal format.
		lbExp.text = string.Format("{0:0.#}%", exp * 100);
		barExp.value = exp;
	}

	public void Update_VIP()
	{
		if(MonoSingleton<UserInfo>.Instance.VIPInfo.VipLevel == 0)
		{
			NGUITools.SetActive(goVipOn, false);
			NGUITools.SetActive(goVipOff, true);
			lbVipTip.text = MessageManager.GetMessage(MessageID.eVip_Step1_Condition);
		}
		else
		{
			NGUITools.SetActive(goVipOn, true);
			NGUITools.SetActive(goVipOff, false);
			// VIP level 3 gives the sprite name icon_vipon_03.
			spVipOn.spriteName = string.Format("icon_vipon_{0:00}", MonoSingleton<UserInfo>.Instance.VIPInfo.VipLevel);
		}
	}

	IEnumerator UpdateFP()
	{
		lbFP.text = string.Format("{0}/{1}", MonoSingleton<UserInfo>.Instance.FP, GameInfoTable.MAX_FP);
		yield return new WaitForSeconds(1f);
		// Rather than looping, each run starts a fresh coroutine after one second.
		StartCoroutine(UpdateFP());
	}

	public void Click_Option()
	{
		MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.OptionUI);
	}

	public void Click_Vip()
	{
		MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.VipUI);
	}
}
