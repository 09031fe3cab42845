/*
 * Tracks the special adventures the user has running. S_SpecialAdventure pairs an adventure index
 * with its cached table info and its clear count. GetExistingSpecialCampaignPacket requests the
 * running list; from the reply it adds each unexpired entry to UserInfo.SpecialAdventureList and
 * starts a timer for it. GiveUpSpecialCampaignPacket marks the give-up in AdventureManager when it
 * is built and clears the progress id when its reply arrives.
 */
using UnityEngine;
using System;
using Boomlagoon.JSON;

// 특별 모험 정보 클래스
public class S_SpecialAdventure
{
	int mIndex;
	CampaignSpcAdvInfo mSpecialInfo;
	
	public int ClearCount;

	public S_SpecialAdventure()
	{
	}

	public int Index
	{
		get { return mIndex; }
		// The table lookup runs only when the index actually changes, so assigning the same value
		// keeps the cached info; assigning 0 to a new instance leaves the info null.
		set
		{
			if(mIndex == value) return;
			mIndex = value;
			mSpecialInfo = CampaignSpcAdvTable.GetCampaignSpcAdvInfo(mIndex);
		}
	}
	
	// 요래 정보
	public CampaignSpcAdvInfo GetSpecialInfo
	{
		get	{ return mSpecialInfo; }
	}
}

// 현재 진행중인 모험 정보 가져오기(특별 모험)
public class GetExistingSpecialCampaignPacket : Packet
{
	// 요청
	public GetExistingSpecialCampaignPacket()
	{
		this.PacketID = PacketType.Req_Get_Existing_Special_Campaign;
		this.ResID = PacketType.Res_Get_Existing_Special_Campaign;
	}

	// 응답
	public GetExistingSpecialCampaignPacket(Packet packet, bool isLoading = false) : base(packet.DataByte, packet.PacketID, false)
	{
		this.ErrorCode = GetValueToInt("error");
		if(this.ErrorCode == 0)
		{
			JSONArray c = GetJSONArray("c");
			if(c != null)
			{
				for(int i = 0; i < c.Length; i++)
				{
					JSONObject jObj = c[i].Obj;
					// Remaining time is the server eta minus PauseTime; an entry with eta 120 and
					// PauseTime 150 gives -30 and is skipped, so only unexpired adventures are
					// listed and timed.
					float time = jObj.GetInt("eta") - packet.PauseTime;

					if(time > 0f)
					{
						S_SpecialAdventure area = new S_SpecialAdventure();
						area.Index = jObj.GetInt("ci");											// 모험 인덱스
						area.ClearCount = jObj.GetInt("cc");									// 완료 횟수
						
						// 모험 리스트 갱신
						MonoSingleton<UserInfo>.Instance.SpecialAdventureList.Add(area);
						
						// 모험 추적 시작
						MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.SPECIAL_CAMPAIGN, area.Index, time);
					}
				}
			}
		}
		else
		{
			// While loading, dismissing the error resets the app instead of just closing the
			// message.
			if(isLoading)
				ShowErrorMessage(MonoSingleton<GameManager>.Instance.ResetApp);
			else
				ShowErrorMessage();
		}
	}
}

// 특별 모험 포기 요청
public class GiveUpSpecialCampaignPacket : Packet
{
	public GiveUpSpecialCampaignPacket()
	{
		MonoSingleton<AdventureManager>.Instance.IsGiveUp = true;
		this.PacketID	= PacketType.Req_Giveup_Special_Campaign;
		this.ResID		= PacketType.Res_Giveup_Special_Campaign;
	}
	
	static System.Action<bool> acm;
	
	public GiveUpSpecialCampaignPacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
	{
		// The progress id is cleared before the error check, so it is reset even when the server
		// reports an error.
		MonoSingleton<UserInfo>.Instance.ProgressUID = 0;
		this.ErrorCode = GetValueToInt("error");
		if(this.ErrorCode != 0)
			ShowErrorMessage((bool ok) =>
			                 {
				AdventureScene.Instance.Persistence = SceneManager.PersistenceType.Instance;
				MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, LoadingType.CAMPAIGN);
			}
			);
	}
}
