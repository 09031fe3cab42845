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
}
