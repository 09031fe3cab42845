/*
 * Bottom panel of the adventure screen, holding the deck list, the start/next button, the auto
 * toggle and a row of obtained-item slots. Init_UI must run first: it finds the AdventureUI,
 * caches hero and item slot components and sets the hidden tween start positions. Open_UI slides
 * the window and deck in, hides all item slots and refreshes the deck. The first Click_Process
 * starts the adventure; later ones advance navigation and the adventure manager. Each click first
 * waits for the listed tutorials and the user level-up window.
 */
using UnityEngine;
using System.Collections;

public class Adventure_Info : MonoBehaviour
{
	// UIコンポーネント
	[SerializeField] private GameObject goWindow;
	[SerializeField] private GameObject goButtons;
	[SerializeField] private UIToggle toggleAuto;
	[SerializeField] private UIButton btnProcess;
	
	[SerializeField] private GameObject goDecks;
	[SerializeField] private GameObject goGetParent;
	[SerializeField] private UIGrid gridDeckRoot;
	[SerializeField] private UISprite spDeckBG;
	
	[SerializeField] private UILabel lbProgress;
	
	private Adventure_Info_Hero[] heroList;
	private Adventure_Info_Get[] getList;
	
	private AdventureUI uiAdventure;
	
	/// <summary>
	/// Next free slot in getList. It is reset when the panel opens and must stay below getList.Length.
	/// </summary>
	private int mGetItemCount;							// 獲得アイテム数カウンタ
	/// <summary>
	/// True until the first Click_Process after Open_StartBtn; decides whether the button starts
	/// the adventure or advances it.
	/// </summary>
	private bool isStartWait = true;
	/// <summary>
	/// Follows the process button's enabled state set through SetEnableProcessBtn; Toggle_Auto only
	/// triggers a step while it is true.
	/// </summary>
	private bool isClickableGo = true;
	
	public Adventure_Info_Get[] GetList { get { return getList; } }	
	public bool SetEnableProcessBtn { set { btnProcess.isEnabled = value; isClickableGo = value; } }
	public bool ShowButtons { set { NGUITools.SetActive(goButtons, value); } }
	
	// 初期化
	public void Init_UI ()
	{
		uiAdventure = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.AdventureUI) as AdventureUI;
				
		toggleAuto.value = OptionConfig.IsADAuto;
		NGUITools.SetActive(toggleAuto.gameObject, false);

		// Both arrays include inactive children. heroList is indexed by deck slot, so it needs at
		// least as many entries as the base deck.
		heroList = gridDeckRoot.GetComponentsInChildren<Adventure_Info_Hero>(true);		
		getList = goGetParent.GetComponentsInChildren<Adventure_Info_Get>(true);
				
		// Tweenの初期化用
		goWindow.transform.localPosition = Vector3.zero;
		goButtons.transform.localPosition = Vector3.down * 100;
		// These are the hidden start positions that Open_UI and Open_StartBtn tween away from;
		// Close_UI restores them.
		goDecks.transform.localPosition = UIInvert.VectorRight * 70;
	}
	
	// 開始ボタンをOpen
	public void Open_StartBtn ()
	{
		lbProgress.text = MessageManager.GetMessage(MessageID.eBattleReady_Start);
		
		isStartWait = true;
		btnProcess.isEnabled = true;
		
		goButtons.transform.localPosition = Vector3.down * 100;
		TweenPosition.Begin(goButtons, 0.5f, Vector3.zero).method = UITweener.Method.EaseInOut;
	}
	
	// 開始ボタンをClose
	public void Close_StartBtn ()
	{
		btnProcess.isEnabled = false;
		
		goButtons.transform.localPosition = Vector3.zero;
		TweenPosition.Begin(goButtons, 0.5f, Vector3.down * 100).method = UITweener.Method.EaseInOut;
	}
	
	// UIをOpen
	public void Open_UI ()
	{
		// 表示
		TweenPosition.Begin(goWindow, 0.3f, Vector3.up * 270).method = UITweener.Method.EaseInOut;
		TweenPosition.Begin(goDecks.gameObject, 0.3f, Vector3.zero).method = UITweener.Method.EaseInOut;
	
		// 報酬パネルを非表示に
		mGetItemCount = 0;
		for (int i = 0; i < getList.Length; i++) {
			NGUITools.SetActive(getList[i].gameObject, false);
		}
		
		// デッキ情報を更新
		Update_UI();
	}
	
	public void Update_UI ()
	{
		// デッキ更新
		int count = 0;
		System.Collections.Generic.List<long> list = MonoSingleton<UserInfo>.Instance.GetBaseDeck();
		for (int i = 0; i < list.Count; i++) {
			// A zero card id marks an empty deck slot, and its hero row is hidden.
			if( 0 == list[i] ) {
				NGUITools.SetActive(heroList[i].gameObject, false);
			}
			else {
				UserCardInfo card = MonoSingleton<UserInfo>.Instance.GetCard(list[i], false);
				heroList[i].SetHero(card);
				heroList[i].SetHP(i);
				NGUITools.SetActive(heroList[i].gameObject, true);
				count++;
			}
		}
		
		// 背景大きさ更新
		spDeckBG.height = count * 50 + 60;
		gridDeckRoot.Reposition();
	}
	
	// UIをClose
	public void Close_UI ()
	{
		goWindow.transform.localPosition = Vector3.zero;
		goButtons.transform.localPosition = Vector3.down * 100;
		goDecks.transform.localPosition = UIInvert.VectorRight * 70;
	}
	
	public void Add_GetItem (Adventure_EventType type, int eventValue)
	{
		Adventure_Info_Get Get = getList[mGetItemCount];
		NGUITools.SetActive(Get.gameObject, true);
		Get.SetItem(type, eventValue);

		mGetItemCount++;
	}
	public Vector3 Get_AddItemPos(Adventure_EventType type)
	{
		// Returns the position of the slot the next Add_GetItem fills, so it must be read before
		// that call.
		return getList[mGetItemCount].transform.position;
	}
	
	public void Click_Process ()
	{
		StartCoroutine(Wait_Click_Process());
	}

	private IEnumerator Wait_Click_Process ()
	{
		// チュートリアル中の動作待機中
		while (MonoSingleton<TutorialManager>.Instance.IsPlaying(TutorialType.FindEvent, TutorialType.SpecialEvent)) {
			yield return null;
		}
		
		while (MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.UserLevelUpUI)) { yield return null; }

		if (isStartWait) {
			lbProgress.text = MessageManager.GetMessage(MessageID.eBattle_Process);	
			isStartWait = false;
			uiAdventure.GetNavigation.AdventureStart();
			NGUITools.SetActive(toggleAuto.gameObject, true);
			
			const float X_POS_FROM = -174.0f;
			const float X_POS_TO = -70.0f;
			const float Y_POS = 33f;
			
			// The toggle tweens from x -70 to x -174 at y 33, with each point passed through
			// UIInvert first.
			Vector3 v3to = UIInvert.InvertVector3(new Vector3(X_POS_FROM, Y_POS, 0f));
			Vector3 v3from = UIInvert.InvertVector3(new Vector3(X_POS_TO, Y_POS, 0f));
			
			TweenPosition tp = TweenPosition.Begin(toggleAuto.gameObject, 0.5f, v3to);
			tp.method = UITweener.Method.EaseInOut;
			tp.from = v3from;
		}
		else {
			uiAdventure.GetNavigation.NextProcess();
			MonoSingleton<AdventureManager>.Instance.Step_Process();
		}
	}	
		
	public void Toggle_Auto ()
	{
		OptionConfig.IsADAuto = toggleAuto.value;
		
		// Turning auto on mid-adventure triggers a step at once, but not before the start click or
		// while the process button is disabled.
		if (OptionConfig.IsADAuto && !isStartWait && isClickableGo) {
			Click_Process();
		}
	}

	public void Levelup_Event (bool isLevelup, bool[] isCardLevelup)
	{
		if (isLevelup) {
			MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.UserLevelUpUI);
		}
		System.Collections.Generic.List<long> list = MonoSingleton<UserInfo>.Instance.GetBaseDeck();
		for (int i = 0; i < list.Count; i++) {
			if( 0 == list[i] ) { continue; }
			// isCardLevelup is indexed by deck slot and needs an entry for every occupied slot.
			if (isCardLevelup[i]) {
				heroList[i].LevelUp();
			}
		}
	}
}
