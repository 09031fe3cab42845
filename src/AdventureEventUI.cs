/*
 * Shows the opponent portrait, origin title and name with level before an adventure battle, then
 * starts that battle after a short delay. Each campaign entry point picks the opponent through
 * table lookups for a normal, event, boss or phantom beast battle. It then writes the chosen
 * battle index into shared TempValue, plays sounds and launches the BattleStart coroutine.
 * BattleStart waits, then sends the start packet for the current battle type, unless the player
 * gave up, and switches to the battle scene on success. The stone dungeon entry only sets the
 * portrait and sound.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AdventureEventUI : UIBase
{
	[SerializeField]
	private UITexture texImage = null;

	[SerializeField]
    private UILabel lbStory = null;

	[SerializeField]
	private UILabel lbNameLevel = null;

    /// <summary>
    /// Empty override, so escape does nothing while this screen is shown.
    /// </summary>
    public override void Event_ESC()
    {
    }
    /// <summary>
    /// A campaign normal battle shows the first enemy of the linked normal battle at that enemy's
    /// level. Event battles show the linked boss card at the boss level. A special campaign is
    /// handled here only for event battles.
    /// </summary>
    public void Start_Event(CampaignEventGradeInfo eventInfo)
	{
		// The card detail popup is closed first so it is not left open over this screen.
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.CardDetailUI, true);

		// 전투 데이터 구하기
		CampaignBattleInfo battleInfo = null;
		CampaignBossInfo bossInfo = null;
		CardInfo cardInfo = null;
		int level = 0;
		if (TempValue.CurrBattleType == BattleType.CAMPAIGN)
		{
			if (eventInfo.eventType == Adventure_EventType.eNormalBattle)
			{
				battleInfo = CampaignBattleTable.GetCampaignBattleInfo(MonoSingleton<AdventureManager>.Instance.GetCampaignInfo.link_normal_battle);
				cardInfo = CardTable.GetCardInfo(battleInfo.enemyInfo[0].index);
				level = battleInfo.enemyInfo[0].level;
				MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_adv_roulette_battle_nb);
			}
			else if(eventInfo.isEventBattle)
			{
				battleInfo = CampaignBattleTable.GetCampaignBattleInfo(MonoSingleton<AdventureManager>.Instance.GetCampaignInfo.link_event_battle);
				bossInfo = CampaignBossTable.GetCampaignBossInfo(battleInfo.link_boss_index);
				cardInfo = CardTable.GetCardInfo(bossInfo.boss_card_index);
				level = bossInfo.level;
				MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_adv_roulette_battle_eb);
			}
		}
		else if (TempValue.CurrBattleType == BattleType.SPECIAL_CAMPAIGN && eventInfo.isEventBattle)
		{
			battleInfo = CampaignBattleTable.GetCampaignBattleInfo( MonoSingleton<AdventureManager>.Instance.GetSpecialCampaignInfo.link_event_battle );
			bossInfo = CampaignBossTable.GetCampaignBossInfo(battleInfo.link_boss_index);
			cardInfo = CardTable.GetCardInfo(bossInfo.boss_card_index);
			level = bossInfo.level;
			MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_adv_roulette_battle_eb);
		}

		// The index goes into shared TempValue before the delayed start, so it is already set when
		// the start packet is sent.
		TempValue.BattleIndex = battleInfo.index;

		// 캐릭터 이미지 로드
		ImageManager.LoadImage( texImage, ImageManager.ImageType.Hero, cardInfo.image_name );

		// 캐릭터 원작명
		CardOriginalInfo originalInfo = CardOriginalTable.GetCardOriginalInfo(cardInfo.original_index);
		lbStory.text = MessageManager.GetMessage(originalInfo.name_id);

		// 캐릭터명 및 레벨
		lbNameLevel.text = string.Format(MessageManager.GetMessage(MessageID.eNormal_LevelName), level, MessageManager.GetMessage(cardInfo.name_id));

		// 사운드 재생
		MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.bgm_adv_battle);

		// 딜레이 후 전투 시작
		StartCoroutine( BattleStart(1.5f) );
    }
	/// <summary>
	/// link_boss_battle comes from the campaign info when the battle type is CAMPAIGN and from the
	/// special campaign info otherwise. The boss flag on AdventureManager is raised before the
	/// delayed start.
	/// </summary>
	public void Start_BossEvent()
	{
		// 전투 데이터 구하기
		CampaignBattleInfo battleInfo = CampaignBattleTable.GetCampaignBattleInfo( TempValue.CurrBattleType == BattleType.CAMPAIGN ? MonoSingleton<AdventureManager>.Instance.GetCampaignInfo.link_boss_battle : MonoSingleton<AdventureManager>.Instance.GetSpecialCampaignInfo.link_boss_battle );
		CampaignBossInfo bossInfo = CampaignBossTable.GetCampaignBossInfo(battleInfo.link_boss_index);
		CardInfo cardInfo = CardTable.GetCardInfo(bossInfo.boss_card_index);

		TempValue.BattleIndex = battleInfo.index;

		MonoSingleton<AdventureManager>.Instance.IsBossBattle = true;

		// 캐릭터 이미지 로드
		ImageManager.LoadImage( texImage, ImageManager.ImageType.Hero, cardInfo.image_name );

		// 캐릭터 원작명
		CardOriginalInfo originalInfo = CardOriginalTable.GetCardOriginalInfo(cardInfo.original_index);
		lbStory.text = MessageManager.GetMessage(originalInfo.name_id);

		// 캐릭터명 및 레벨
		lbNameLevel.text = string.Format(MessageManager.GetMessage(MessageID.eNormal_LevelName), bossInfo.level, MessageManager.GetMessage(cardInfo.name_id));

		// 사운드 재생
		MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_adv_roulette_battle_bb);
		MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.bgm_adv_boss_battle);

		// 딜레이 후 전투 시작
		StartCoroutine( BattleStart(1.5f) );
    }
	/// <summary>
	/// Only the portrait is set here, not the story or name labels, and the delay is 2 seconds. In
	/// a special campaign the battle comes from link_event_battle rather than link_pb_battle.
	/// </summary>
	public void Start_PhantomBeastEvent( CampaignEventGradeInfo eventInfo )
	{
		// 전투 데이터 구하기
		CampaignBattleInfo battleInfo = CampaignBattleTable.GetCampaignBattleInfo( TempValue.CurrBattleType == BattleType.CAMPAIGN ? MonoSingleton<AdventureManager>.Instance.GetCampaignInfo.link_pb_battle : MonoSingleton<AdventureManager>.Instance.GetSpecialCampaignInfo.link_event_battle);

		TempValue.BattleIndex = battleInfo.index;

		CampaignBossInfo bossInfo = CampaignBossTable.GetCampaignBossInfo(battleInfo.link_boss_index);
		CardInfo cardInfo = CardTable.GetCardInfo(bossInfo.boss_card_index);

		// 캐릭터 이미지 로드
		ImageManager.LoadImage( texImage, ImageManager.ImageType.Hero, cardInfo.image_name );

		// 사운드 재생
		MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_adv_roulette_battle_pb);
		MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.bgm_adv_battle);

		// 딜레이 후 전투 시작
		StartCoroutine(BattleStart(2.0f));
    }

	/// <summary>
	/// If the player has given up during the delay, no packet is sent and nothing more happens.
	/// Otherwise the start packet matching TempValue.CurrBattleType is sent. Only a reply with
	/// ErrorCode 0 changes to the battle scene; any other code leaves this screen as it is.
	/// </summary>
	IEnumerator BattleStart( float delay = 1.5f )
	{
		yield return new WaitForSeconds(delay);
		if (MonoSingleton<AdventureManager>.Instance.IsGiveUp == false)
		{
			if (TempValue.CurrBattleType == BattleType.SPECIAL_CAMPAIGN)
			{
				StartSpecialCampaignBattlePacket sendData = new StartSpecialCampaignBattlePacket();
				MonoSingleton<NetworkManager>.Instance.Send(sendData, (packet) =>
				{
					StartSpecialCampaignBattlePacket recvData = new StartSpecialCampaignBattlePacket(packet);
					if (recvData.ErrorCode == 0)
					{
						MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.BattleScene, false, LoadingType.NONE);
					}
				});
			}
			else
			{
				StartCampaignBattlePacket sendData = new StartCampaignBattlePacket();
				MonoSingleton<NetworkManager>.Instance.Send(sendData, (packet) =>
				{
					StartCampaignBattlePacket recvData = new StartCampaignBattlePacket(packet);
					if (recvData.ErrorCode == 0)
					{
						MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.BattleScene, false, LoadingType.NONE);
					}
				});
			}

		}
	}
	/// <summary>
	/// Starts no battle here; it only loads a portrait and plays a sound. The enemy group follows
	/// the one-based current phase, so phase_count 2 reads enemy_link_index[1], and the portrait is
	/// the first enemy of that group. Any missing table entry returns before the image loads.
	/// </summary>
	public void Start_StoneDungeonEvent()
	{
		int map_idx = TempValue.SelectDungeonInfo.enemy_link_index[TempValue.SelectDungeonInfo.phase_count - 1];
		DungeonBattleGroupInfo enemyGroup = DungeonTableManager.GetDungeonBattleGroupInfo(DungeonType.STONE, map_idx);
		if (enemyGroup == null)
		{
			return;
		}
		DungeonBattleInfo enemyInfo = DungeonTableManager.GetDungeonBattleInfo(DungeonType.STONE, enemyGroup.enemy_link_index[0]);
		if (enemyInfo == null)
		{
			return;
		}

		// 캐릭터 이미지 로드
		CardInfo cardInfo = CardTable.GetCardInfo(enemyInfo.card_index);
		if (cardInfo == null)
		{
			return;
		}

		ImageManager.LoadImage(texImage, ImageManager.ImageType.Hero, cardInfo.image_name);

		// 사운드 재생
		MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_adv_roulette_battle_pb);
	}

}
