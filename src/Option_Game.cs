/*
 * Shows the saved volumes and switches on the options' game tab. On save it writes every control
 * back: the volumes to device data, the switches through OptionConfig, then one PlayerPrefs.Save.
 * The settings go to the server only when a push switch differs from what was saved before.
 */
using UnityEngine;

/// <summary>
/// Game tab of the options: the sound volumes and the on/off options, shown from OptionConfig and
/// written back by Save_GameOption.
/// </summary>
public class Option_Game : MonoBehaviour
{
	[SerializeField] UIProgressBar barBGM = null;
	[SerializeField] UIProgressBar barEffect = null;

	/// <summary>
	/// Each switch pairs with the SaveDataType of the same name in Show_UI and Save_GameOption.
	/// </summary>
	[SerializeField] UIToggle tgPushSystem = null;
	[SerializeField] UIToggle tgPushEmpireConquest = null;
	[SerializeField] UIToggle tgPushNoRecvTime = null;
	[SerializeField] UIToggle tgVibrateCampaign = null;
	[SerializeField] UIToggle tgVibrateBattle = null;
	[SerializeField] UIToggle tgVibrateAutoPlay = null;
	[SerializeField] UIToggle tgSkipBoss = null;

	/// <summary>
	/// Reads each switch through IsOptionActive, so unset ones show their defaults: on, except the
	/// boss skip.
	/// </summary>
	public void Show_UI()
	{
		NGUITools.SetActive(gameObject, true);

		barBGM.value = OptionConfig.BGMVolume;
		barEffect.value = OptionConfig.EffectSoundVolume;

		tgPushSystem.value = OptionConfig.IsOptionActive(SaveDataType.PUSH_SYSTEM);
		tgPushEmpireConquest.value = OptionConfig.IsOptionActive(SaveDataType.PUSH_EMPIRECONQUEST);
		tgPushNoRecvTime.value = OptionConfig.IsOptionActive(SaveDataType.PUSH_NORECV_TIME);
		tgVibrateCampaign.value = OptionConfig.IsOptionActive(SaveDataType.VIBRATE_CAMPAGIN_END);
		tgVibrateBattle.value = OptionConfig.IsOptionActive(SaveDataType.VIBRATE_BATTLE_END);
		tgVibrateAutoPlay.value = OptionConfig.IsOptionActive(SaveDataType.VIBRATE_AUTOPLAY_END);
		tgSkipBoss.value = OptionConfig.IsOptionActive(SaveDataType.SKIP_PRODUCE_BOSS);
	}

	public void Save_GameOption()
	{
		// Only the music volume is applied to SoundManager here; the effect volume is just stored.
		MonoSingleton<SaveDataManager>.Instance.SetData(SaveDataType.BGM, barBGM.value);
		MonoSingleton<SaveDataManager>.Instance.SetData(SaveDataType.EFFECT_SOUND, barEffect.value);
		MonoSingleton<SoundManager>.Instance.SetBGMVolume(barBGM.value);

		// A change of the push switches goes to the server, whose main reply hands them back.
		bool isPushChanged = tgPushSystem.value != OptionConfig.IsOptionActive(SaveDataType.PUSH_SYSTEM)
			|| tgPushEmpireConquest.value != OptionConfig.IsOptionActive(SaveDataType.PUSH_EMPIRECONQUEST)
			|| tgPushNoRecvTime.value != OptionConfig.IsOptionActive(SaveDataType.PUSH_NORECV_TIME);

		// isPushChanged has to be taken before these writes, since afterwards IsOptionActive
		// returns the new values and the comparison would always be false.
		OptionConfig.SetGameOption(SaveDataType.PUSH_SYSTEM, tgPushSystem.value);
		OptionConfig.SetGameOption(SaveDataType.PUSH_EMPIRECONQUEST, tgPushEmpireConquest.value);
		OptionConfig.SetGameOption(SaveDataType.PUSH_NORECV_TIME, tgPushNoRecvTime.value);
		OptionConfig.SetGameOption(SaveDataType.VIBRATE_CAMPAGIN_END, tgVibrateCampaign.value);
		OptionConfig.SetGameOption(SaveDataType.VIBRATE_BATTLE_END, tgVibrateBattle.value);
		OptionConfig.SetGameOption(SaveDataType.VIBRATE_AUTOPLAY_END, tgVibrateAutoPlay.value);
		OptionConfig.SetGameOption(SaveDataType.SKIP_PRODUCE_BOSS, tgSkipBoss.value);
		// Flushes all the writes above to disk at once.
		PlayerPrefs.Save();

		if (isPushChanged)
		{
			// The reply is only parsed into a packet; nothing here acts on its result.
			MonoSingleton<NetworkManager>.Instance.Send(new SaveSettingsPacket(), (Packet result) => {
				new SaveSettingsPacket(result);
			});
		}
	}
}
