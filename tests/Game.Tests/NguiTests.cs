using UnityEngine;
using Xunit;

/// <summary>
/// The NGUI replacement as the game's own items drive it: labels and sprites filled from data, and
/// a tween played over frames to its end.
/// </summary>
[Collection("Engine")]
public class NguiTests
{
	static T Spawn<T>(string prefab) where T : Component
	{
		GameObject go = (GameObject)Object.Instantiate(Resources.Load(prefab));
		return go.GetComponent<T>();
	}

	static void Run(float seconds)
	{
		for (float t = 0f; t < seconds; t += 1f / 30) Engine.Frame(1f / 30);
	}

	[Fact]
	public void ChristmasLetter_SetShowsCountAndPicksAtlasByOwnership()
	{
		Engine.Reset();
		Event_Christmas_Text item = Spawn<Event_Christmas_Text>("Event_Christmas_Text");
		UILabel lbCount = item.GetComponentInChildren<UILabel>();
		UISprite spChar = item.GetComponentInChildren<UISprite>();

		item.Set('A', 3);
		Assert.Equal("3", lbCount.text);
		Assert.Equal("text_christmas_A_on", spChar.spriteName);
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
		Engine.Reset();
		Event_Bingo_Slot slot = Spawn<Event_Bingo_Slot>("Event_Bingo_Slot");
		UILabel lbNumber = slot.GetComponentInChildren<UILabel>();
		UISprite spIcon = slot.GetComponentInChildren<UISprite>();
		TweenScale twScale = slot.GetComponentInChildren<TweenScale>();
		twScale.from = Vector3.zero;
		twScale.to = Vector3.one;
		twScale.duration = 0.5f;
		Run(0.1f);

		slot.SetItem_Slot(3, 4, true);
		Run(1.5f);
		Assert.Equal("", lbNumber.text);

		Run(0.8f);
		Assert.Equal("05", lbNumber.text);
		Assert.Equal("icon_pumpkin_01", spIcon.spriteName);
		Assert.True(twScale.enabled);
		Assert.InRange(twScale.transform.localScale.x, 0.01f, 0.99f);

		Run(0.6f);
		Assert.False(twScale.enabled);
		Assert.Equal(Vector3.one, twScale.transform.localScale);
	}
}
