using UnityEngine;
using Xunit;

// The start: IntroScene through the language choice and the intro to the login screen, and the
// rules it rests on.
public class StartTests
{
	[Fact]
	public void MessagesFormatTheirArgumentsAndShowMissingOnesByName()
	{
		GameHost.Reset();
		MonoSingleton<SystemText>.Instance.Init(LanguageType.ENGLISH);

		Assert.Equal("Use \"Ann\" as your name?", MessageManager.GetMessage(MessageID.eConfirmNickName, "Ann"));
		Assert.Equal("Use \"Ann\" as your name?", MessageManager.GetMessage((int)MessageID.eConfirmNickName, "Ann"));
		Assert.Equal("eShop_TenHire", MessageManager.GetMessage(MessageID.eShop_TenHire));
	}

	[Fact]
	public void SingletonIsMadeOnceUnderTheDontDestroyRootAndFoundAgain()
	{
		GameHost.Reset();
		Assert.False(SingletonList.IsExist<GameSetting>());

		GameSetting first = MonoSingleton<GameSetting>.Instance;

		Assert.Same(first, GameSetting.Instance);
		Assert.True(SingletonList.IsExist<GameSetting>());
		Assert.Same(MonoSingleton<DontDestroy>.Instance.transform, first.transform.parent);
		Assert.Equal("127.0.0.1", first.ServerIP);

		first.Destroy();
		GameHost.Frame();

		Assert.False(SingletonList.IsExist<GameSetting>());
		Assert.NotSame(first, MonoSingleton<GameSetting>.Instance);
	}
}
