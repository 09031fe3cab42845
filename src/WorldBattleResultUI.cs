/*
 * Shows the outcome of a world-conquest battle and records it in the shared conquest state.
 * Set_Result picks a portrait by the selected region and shows one of the win/lose/draw markers
 * with the point change. It then stamps the result onto the selected opponent and bumps the
 * player's win or lose count. Event_ESC returns to the main scene with the conquest screen queued
 * to open.
 */
using UnityEngine;

public class WorldBattleResultUI : UIBase {
	[SerializeField]
	private UITexture texCard;

	[SerializeField]
	private GameObject goWin;
	[SerializeField]
	private GameObject goLose;
	[SerializeField]
	private GameObject goDraw;

	[SerializeField]
	private UILabel lbPoint;
	[SerializeField]
	private UILabel lbAddPoint;
	[SerializeField]
	private UILabel lbMedalPoint;
	[SerializeField]
	private Color colorAdd;
	[SerializeField]
	private Color colorMinus;


	public void Set_Result(S_WorldConquest.ResultType result, int getPoint, int medalCount)
	{
		// Sets the time scale back to 1 so this screen runs at normal speed.
		Time.timeScale = 1.0f;

		if(MonoSingleton<UserInfo>.Instance.WCInfo.SelectRegion == RegionType.EAST)
		{
            ImageManager.LoadImage(texCard, ImageManager.ImageType.Hero, "sanghyang");
		}
		else if(MonoSingleton<UserInfo>.Instance.WCInfo.SelectRegion == RegionType.WEST)
		{
            ImageManager.LoadImage(texCard, ImageManager.ImageType.Hero, "helene");
		}
		else if(MonoSingleton<UserInfo>.Instance.WCInfo.SelectRegion == RegionType.COLOSSEUM)
		{
            ImageManager.LoadImage(texCard, ImageManager.ImageType.Hero, "aide");
		}

		NGUITools.SetActive(goWin, false);
		NGUITools.SetActive(goLose, false);
		NGUITools.SetActive(goDraw, false);

		switch(result)
		{
		case S_WorldConquest.ResultType.WIN:
			NGUITools.SetActive(goWin, true);
			NGUITools.SetActive(lbAddPoint.gameObject, true);
			lbAddPoint.color = colorAdd;
			// WIN prints the gain with an explicit plus, so 25 shows "(+25)". LOSE prints getPoint
			// as is, so -10 shows "(-10)".
			lbAddPoint.text = string.Format("(+{0})", getPoint);
			break;
		case S_WorldConquest.ResultType.LOSE:
			NGUITools.SetActive(goLose, true);
			NGUITools.SetActive(lbAddPoint.gameObject, true);
			lbAddPoint.color = colorMinus;
			lbAddPoint.text = string.Format("({0})", getPoint);
			break;
		case S_WorldConquest.ResultType.DRAW:
			NGUITools.SetActive(goDraw, true);
			NGUITools.SetActive(lbAddPoint.gameObject, false);
			break;
		}
		// The medal count always gets a leading plus, even for DRAW.
		lbMedalPoint.text = "+" + medalCount;

		//////////////////////////////////////////////////////////
		// 덱 결과값 넣기
		S_WorldConquest.OpponentData opponent = MonoSingleton<UserInfo>.Instance.WCInfo.SelectOpponent;
		// Stores the result on the selected opponent held in WCInfo. Opponent entries show a
		// result marker, and auto-selection skips any entry whose result is not NONE.
		opponent.result = result;


		//////////////////////////////////////////////////////////
		// 내 포인트 업데이트
		S_WorldConquest.WorldConquestData myData = MonoSingleton<UserInfo>.Instance.WCInfo.GetData(RegionType.NONE);
		// The point label shows the stored Point unchanged. DRAW changes neither counter.
		if(myData != null)
		{
			lbPoint.text = myData.Point.ToString();

			// 승리
			if(result == S_WorldConquest.ResultType.WIN)
			{
				++myData.win;
			}
			// 패배
			else if(result == S_WorldConquest.ResultType.LOSE)
			{
				++myData.lose;
			}
		}
	}


	/// <summary> 닫기 - 월드 정벌로 넘어감 </summary>
	public override void Event_ESC()
	{
		TempValue.FirstOpenType = TempValue.OpenUIType.WORLD_CONQUEST;

		// COLOSSEUM loads with the SILVERMINE loading type; every other region uses HOLY_STONE.
		LoadingType type = MonoSingleton<UserInfo>.Instance.WCInfo.SelectRegion == RegionType.COLOSSEUM 
							? LoadingType.SILVERMINE 
							: LoadingType.HOLY_STONE;

		MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, type);
	}

}
