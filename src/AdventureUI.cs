/*
 * Main adventure screen window. Create initializes the navigation and info panels. Open also opens
 * the quick menu with its back and home buttons wired here, plus the top bar and simple chat.
 * Back, ESC and Home are refused while the listed tutorials play; otherwise they pause time and
 * ask for confirmation. On confirmation they set which screen the main scene opens first and send
 * a give-up request for the current campaign type. A successful reply returns to the main scene
 * with sound stopped and locked.
 */
using UnityEngine;

public class AdventureUI : UIBase
{	
	// UIコンポーネント
	[SerializeField] private Adventure_Navigation scNavigation;
	[SerializeField] private Adventure_Info scInfo;

	// Windowプロパティ
	public Adventure_Navigation GetNavigation { get { return scNavigation; } }
	public Adventure_Info GetInfo { get { return scInfo; } }

	public override void Create ()
	{
		base.Create();
		
		scNavigation.Init_UI();
		scInfo.Init_UI();
	}
		
	public override void Open ()
	{
		base.Open();
		
		// QuickメニューをOpen
		QuickMenuUI quickMenuUI = UIManager.Instance.OpenUI(UI_ID.QuickMenuUI) as QuickMenuUI;
		quickMenuUI.Init_UI(false, false);
		quickMenuUI.Callback_Back = Click_Back;
		quickMenuUI.Callback_Home = Click_Home;
		
		// TopUIOpen
		MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.TopUI).SendMessage("SetTopUI", UI_ID.AdventureUI, SendMessageOptions.DontRequireReceiver);
		
		// SimpleChatOpen
		MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.SimpleChatUI);
		
		// The info panel's buttons are hidden while TempValue.IsAutoPlay is set.
		scInfo.ShowButtons = !TempValue.IsAutoPlay;
	}
	
	public override void Close ()
	{
		base.Close();
		
		scNavigation.Close_UI();
	}
	
	public override void Event_ESC ()
	{
		Click_Back();
	}

	// 撤退
	private void Click_Back ()
	{
		// チュートリアル中は撤退不可
		if (MonoSingleton<TutorialManager>.Instance.IsPlaying(TutorialType.UpgradeHero_Start,
	                                              		 TutorialType.EmployHero_Start,
	                                              		 TutorialType.MountingEquip_Start)) {
			
			MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eError_Exit_Tutorial_Playing);
			return;
		}	
		
		// Time is restored inside the dialog callback before the answer is checked, so cancelling
		// also resumes.
		Time.timeScale = 0;		// UI処理が行われないように処理停止
		
		MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eWarningAdventureExit, (bool ok) => {
			
			Time.timeScale = 1;	// 処理再開
			
			// 撤退確認
			if (ok) {
				// 冒険を中断
				if( TempValue.CurrBattleType == BattleType.CAMPAIGN ) {
					// The episode number is cast directly to OpenUIType, with the chapter number
					// stored as the extra value.
					TempValue.FirstOpenType = (TempValue.OpenUIType)(MonoSingleton<AdventureManager>.Instance.GetCampaignInfo.episode_num);
					TempValue.FirstOpenType_Extra = MonoSingleton<AdventureManager>.Instance.GetCampaignInfo.chapter_num;
				}
				else if( TempValue.CurrBattleType == BattleType.SPECIAL_CAMPAIGN ) {
					// EpisodeNumber
					TempValue.FirstOpenType = (TempValue.OpenUIType)(10 + MonoSingleton<AdventureManager>.Instance.GetSpecialCampaignInfo.episode_num);
				}
				Req_Giveup_Campaign();
			}
		}, true);
	}
	
	// Home
	private void Click_Home ()
	{
		// チュートリアル中は撤退不可
		if (MonoSingleton<TutorialManager>.Instance.IsPlaying(TutorialType.UpgradeHero_Start,
	                                          		 TutorialType.EmployHero_Start, 
	                                          		 TutorialType.MountingEquip_Start)) {
			
			MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eError_Exit_Tutorial_Playing);
			return;
		}	
		
		Time.timeScale = 0;		// UI処理が行われないように処理停止
		
		MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eWarningAdventureExit, (bool ok) => {
			
			Time.timeScale = 1;	// 処理再開
			
			// 撤退確認
			if (ok) {
				// Home sets the HOME open type but uses the same give-up request as Back.
				TempValue.FirstOpenType = TempValue.OpenUIType.HOME;
				Req_Giveup_Campaign();
			}
		}, true);
	}
	
	// 中断
	private void Req_Giveup_Campaign ()
	{				
		// Other battle types send no request, so confirming outside a campaign or special campaign
		// does nothing further.
		if( TempValue.CurrBattleType == BattleType.CAMPAIGN ) {
			// 冒険終了
			GiveUpCampaignPacket packet = new GiveUpCampaignPacket();
			MonoSingleton<NetworkManager>.Instance.Send(packet, (Packet sendError) => {
				// The reply is rebuilt from the returned packet; any non-zero ErrorCode leaves the
				// player in the adventure scene.
				GiveUpCampaignPacket rec = new GiveUpCampaignPacket(sendError);
				if (rec.ErrorCode == 0) {
					// Persistence is set before ChangeScene so that it applies to this scene
					// switch.
					AdventureScene.Instance.Persistence = SceneManager.PersistenceType.Instance;
					MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, LoadingType.CAMPAIGN);
					//ここでストップしないとタイトルループなどの初Openの音楽が
					//1フレームだけ鳴っているように聞こえてしまう。
					MonoSingleton<SoundManager>.Instance.AllStopSound();
					MonoSingleton<SoundManager>.Instance.SetLock = true;
				}
			});
		}
		else if( TempValue.CurrBattleType == BattleType.SPECIAL_CAMPAIGN ) {
			GiveUpSpecialCampaignPacket packet = new GiveUpSpecialCampaignPacket();
			MonoSingleton<NetworkManager>.Instance.Send(packet, (Packet sendError) => {
				GiveUpSpecialCampaignPacket rec = new GiveUpSpecialCampaignPacket(sendError);
				if (rec.ErrorCode == 0) {
					AdventureScene.Instance.Persistence = SceneManager.PersistenceType.Instance;
					MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, LoadingType.CAMPAIGN);
					MonoSingleton<SoundManager>.Instance.AllStopSound();
					MonoSingleton<SoundManager>.Instance.SetLock = true;
				}
			});
		}
	}
}
