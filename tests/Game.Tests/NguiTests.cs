/*
 * Spawns NGUI-based game prefabs in a reset engine, with no scene loaded, and checks what they
 * show after calls and frames. An event item's label and sprite follow its set values. A bingo
 * slot fills in only after a delay, then scales in to its end. A card detail panel closed by ESC
 * stays open and registered in UIManager until its closing tween ends.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The NGUI replacement as the game drives it: an item's labels and sprites filled from its data,
/// tweens played over frames to their end and a panel closed by its tween's finish.
/// </summary>
public class NguiTests
{
	/// <summary>
	/// The prefab is loaded by name from Resources and cloned; the first component of type T on the
	/// clone's root is returned.
	/// </summary>
	static T Spawn<T>(string prefab) where T : Component
	{
		GameObject go = (GameObject)Object.Instantiate(Resources.Load(prefab));
		return go.GetComponent<T>();
	}

	[Fact]
	public void ChristmasLetter_SetShowsCountAndPicksAtlasByOwnership()
	{
		GameHost.Reset();
		Event_Christmas_Text item = Spawn<Event_Christmas_Text>("Event_Christmas_Text");
		UILabel lbCount = item.GetComponentInChildren<UILabel>();
		UISprite spChar = item.GetComponentInChildren<UISprite>();

		item.Set('A', 3);
		Assert.Equal("3", lbCount.text);
		Assert.Equal("text_christmas_A_on", spChar.spriteName);
		// The atlas kept here is compared after a count of zero, which must swap to a different
		// atlas.
		UIAtlas owned = spChar.atlas;

		item.Set('A', 0);
		Assert.Equal("0", lbCount.text);
		Assert.Equal("text_christmas_A_off", spChar.spriteName);
		Assert.NotNull(spChar.atlas);
		Assert.NotSame(owned, spChar.atlas);
	}

	[Fact]
	public void BingoSlot_NewPageFillsAfterItsDelayAndScalesInToTheEnd()
	{
		GameHost.Reset();
		Event_Bingo_Slot slot = Spawn<Event_Bingo_Slot>("Event_Bingo_Slot");
		UILabel lbNumber = slot.GetComponentInChildren<UILabel>();
		UISprite spIcon = slot.GetComponentInChildren<UISprite>();
		TweenScale twScale = slot.GetComponentInChildren<TweenScale>();
		twScale.from = Vector3.zero;
		twScale.to = Vector3.one;
		twScale.duration = 0.5f;
		// 0.1 s is three frames of 1/30 s, run before SetItem_Slot is called.
		GameHost.Run(0.1f);

		slot.SetItem_Slot(3, 4, true);
		// 45 frames after the call, the number must still be blank; with the next 0.8 s it
		// appears, so the fill falls between 1.5 s and 2.3 s.
		GameHost.Run(1.5f);
		Assert.Equal("", lbNumber.text);

		GameHost.Run(0.8f);
		Assert.Equal("05", lbNumber.text);
		Assert.Equal("icon_pumpkin_01", spIcon.spriteName);
		Assert.True(twScale.enabled);
		Assert.InRange(twScale.transform.localScale.x, 0.01f, 0.99f);

		// 0.6 s is longer than the 0.5 s duration, so by now the tween has ended and disabled
		// itself at its to value.
		GameHost.Run(0.6f);
		Assert.False(twScale.enabled);
		Assert.Equal(Vector3.one, twScale.transform.localScale);
	}

	[Fact]
	public void CardDetail_EscClosesOnlyWhenItsShrinkTweenFinishes()
	{
		GameHost.Reset();
		GameManager.AppState = GameManager.AppStateType.None;
		// With no scene loaded, the application is started by hand so UIManager exists to open the
		// panel.
		MonoSingleton<GameManager>.Instance.StartApplication();
		UIManager uiManager = MonoSingleton<UIManager>.Instance;
		CardDetailUI ui = uiManager.OpenUI(UI_ID.CardDetailUI) as CardDetailUI;
		Assert.NotNull(ui);
		GameHost.Frame();

		ui.Event_ESC();
		GameHost.Run(0.3f);
		Assert.True(ui.IsOpen);
		Assert.Same(ui, uiManager.GetUI(UI_ID.CardDetailUI, false));

		// This brings the time since ESC to 0.7 s, so by now the panel must be closed and gone
		// from UIManager.
		GameHost.Run(0.4f);
		Assert.False(ui.IsOpen);
		Assert.Null(uiManager.GetUI(UI_ID.CardDetailUI, false));
	}
}
