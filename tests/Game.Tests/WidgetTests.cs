using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The game's own widgets and sub-panels, through the panels that hold them.
public class WidgetTests
{
	static T OpenUI<T>(UI_ID id) where T : UIBase
	{
		T ui = MonoSingleton<UIManager>.Instance.OpenUI(id) as T;
		Assert.NotNull(ui);
		return ui;
	}

	[Fact]
	public void AnOptionChangedOnTheGameTabIsReadBackAfterANewStart()
	{
		GameHost.Start();
		GameHost.Run(0.2f);
		Assert.False(OptionConfig.IsOptionActive(SaveDataType.SKIP_PRODUCE_BOSS));

		OptionUI option = OpenUI<OptionUI>(UI_ID.OptionUI);
		UIToggle skipBoss = option.transform.Find("scGame/tgSkipBoss").GetComponent<UIToggle>();
		Assert.False(skipBoss.value);
		skipBoss.value = true;
		MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.OptionUI);

		GameHost.Start(keepData: true);
		GameHost.Run(0.2f);

		Assert.True(OptionConfig.IsOptionActive(SaveDataType.SKIP_PRODUCE_BOSS));
		option = OpenUI<OptionUI>(UI_ID.OptionUI);
		Assert.True(option.transform.Find("scGame/tgSkipBoss").GetComponent<UIToggle>().value);
	}

	// The heroes the hero list's rows show now, in row order.
	static List<long> ShownHeroes(Transform recycle)
	{
		return recycle.GetComponentsInChildren<Card_Slot_Item>(false).Select(slot => slot.GetUserCardInfo.UniqueIndex).ToList();
	}

	[Fact]
	public void TheHeroListScrollsThroughMoreHeroesThanItHasRows()
	{
		GameHost.Start();
		GameHost.Run(0.2f);
		MonoSingleton<TableManager>.Instance.AllTableLoad();
		MonoSingleton<SystemText>.Instance.Init(LanguageType.ENGLISH);
		for (int i = 0; i < 12; i++)
		{
			UserCardInfo card = new UserCardInfo();
			card.CreateNewCard(100 + i, 1001 + i % 5);
			MonoSingleton<UserInfo>.Instance.AddCard(card);
		}

		HeroUI heroUI = OpenUI<HeroUI>(UI_ID.HeroUI);
		GameHost.Frame();
		Transform recycle = heroUI.transform.Find("scSlot/reSlot");
		List<long> first = ShownHeroes(recycle);
		Assert.Equal(5, first.Count);

		// The list is dragged down five rows, then on to its end: the same five rows show the
		// next heroes, and every hero has been shown once.
		Transform scrollView = recycle.Find("scrollView");
		scrollView.localPosition += new Vector3(0f, 100f * 5, 0f);
		GameHost.Frame();
		List<long> next = ShownHeroes(recycle);
		scrollView.localPosition += new Vector3(0f, 100f * 5, 0f);
		GameHost.Frame();
		List<long> last = ShownHeroes(recycle);

		Assert.Empty(first.Intersect(next));
		Assert.Equal(5, last.Count);
		Assert.Equal(12, first.Union(next).Union(last).Count());
	}
}
