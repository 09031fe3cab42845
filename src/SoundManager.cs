/*
 * Plays background music and effect sounds looked up by ID. The public PlaySound overloads resolve
 * a SoundInfo, or a built-in default for four IDs, and load the clip from Resources (cached in
 * memory) or from an asset bundle, depending on GameSetting.SoundLoadType. They then hand the clip
 * to the private PlaySound. Music always reuses bgmSource, while each effect play adds a new
 * AudioSource component, tracked per sound index in mSourceList so StopSound and AllStopSound can
 * destroy it. mBGMIndex and mBGMSoundInfo remember the current track.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class SoundManager : MonoSingleton<SoundManager>
{
    [SerializeField]
    private AudioSource bgmSource = null;

    private readonly string EFFECTSOUND_PATH = "sound/effect/";
    private readonly string BGM_PATH = "sound/bgm/";

    /// <summary>
    /// Keys are sound indices. Lists may hold components that were already destroyed; these are
    /// pruned the next time that index plays.
    /// </summary>
    private Dictionary<int, List<AudioSource>> mSourceList = new Dictionary<int, List<AudioSource>>();
    private Dictionary<int, AudioClip> mResourceList = new Dictionary<int, AudioClip>();       //앱 실행중에 로드 된 클립 리스트

    private int mBGMIndex;
    private SoundInfo mBGMSoundInfo;
    private bool mIsLock;

    public int GetBGMIndex
    {
        get { return mBGMIndex; }
    }

    public bool SetLock
    {
        set { mIsLock = value; }
    }

    /// <summary>
    /// Multiplies the option volume by the current track's table volume, so 0.5 × 0.8 gives 0.4. A
    /// volume of 0 pauses instead, and a stopped or paused track restarts once the volume is above
    /// 0. Nothing happens if no clip is assigned.
    /// </summary>
    public void SetBGMVolume(float volume)
    {
        if (bgmSource.clip == null)
        {
            return;
        }

        if (volume == 0)
        {
            bgmSource.Pause();
        }
        else if (bgmSource.isPlaying == false)
        {
            bgmSource.volume = volume * mBGMSoundInfo.fVolume;
            bgmSource.Play();
        }
        else
        {
            bgmSource.volume = volume * mBGMSoundInfo.fVolume;
        }
    }
    
    public void PlaySound(int soundIndex)
    {
        SoundInfo sInfo = SoundTable.GetSoundInfo(soundIndex);
        if (sInfo == null)
        {
            LogManager.Log(LogType.Normal, "Not Found Sound File : {0}", soundIndex);
            return;
        }

        // Requesting the music that is already current is ignored, so it does not restart.
        if (sInfo.type == SoundType.eBGM && sInfo.iIndex == mBGMIndex)
        {
            return;
        }

        if(sInfo.type == SoundType.eBGM)
        {
            // Stored whenever a different music entry is requested, before its clip is loaded.
            mBGMSoundInfo = sInfo;
        }
        
        // A load type other than Resource or Bundle plays nothing.
        if (MonoSingleton<GameSetting>.Instance.SoundLoadType == AssetLoadType.Resource)
        {
            LoadResource(sInfo);
        }
        else if (MonoSingleton<GameSetting>.Instance.SoundLoadType == AssetLoadType.Bundle)
        {
            LoadAsset(sInfo);
        }
    }

    public void PlaySound(SoundID eType)
    {
        // The four default IDs skip SoundTable and load from the effect folder by their enum name,
        // non-looping, at volume 1.
        if(IsDefaultSound(eType))
        {
            LoadDefaultSound(eType);
            return;
        }

        SoundInfo sInfo = SoundTable.GetSoundInfo((int)eType);
        if (sInfo == null)
        {
            LogManager.Log(LogType.Normal, "Not Found Sound File : {0}", eType);
            return;
        }

        if (sInfo.type == SoundType.eBGM && sInfo.iIndex == mBGMIndex)
        {
            return;
        }

        if (sInfo.type == SoundType.eBGM)
        {
            mBGMSoundInfo = sInfo;
        }

        if (MonoSingleton<GameSetting>.Instance.SoundLoadType == AssetLoadType.Resource)
        {
            LoadResource(sInfo);
        }
        else if (MonoSingleton<GameSetting>.Instance.SoundLoadType == AssetLoadType.Bundle)
        {
            LoadAsset(sInfo);
        }
    }

    private bool IsDefaultSound(SoundID eType)
    {
        switch(eType)
        {
            case SoundID.eff_touch_popup_open:
            case SoundID.eff_touch_popup_close:
            case SoundID.eff_touch_button:
            case SoundID.eff_touch_checkbox:
                return true;
        }
        return false;
    }

    private void PlaySound(AudioClip clip, int soundIndex, bool isBGM, bool bLoop, float fVolume)
    {
        // Effect sounds are dropped when the effect volume option is 0, while the loading UI is
        // open, or while SetLock is true. Music ignores all three checks.
        if (isBGM == false && OptionConfig.EffectSoundVolume == 0)
        {
            return;
        }

        if (isBGM == false && MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.LoadingUI))
        {
            return;
        }
           
        if(isBGM == false && mIsLock)
        {
            return;
        }

        AudioSource audio = isBGM ? bgmSource : gameObject.AddComponent<AudioSource>(); // bgm는 기존 audio 재활용

        // These settings are reapplied on every play because the music source is shared between
        // tracks.
        audio.playOnAwake = false;
        audio.loop = bLoop;
        audio.clip = clip;

        // The final volume is the table volume times the matching option volume, so 0.8 × 0.5
        // gives 0.4.
        fVolume *= isBGM ? OptionConfig.BGMVolume : OptionConfig.EffectSoundVolume;
        audio.volume = fVolume;

        // A music clip at volume 0 is still assigned, so SetBGMVolume can start it later.
        if (fVolume > 0)
        {//볼륨의 크기가 0보다 클 때 오디오를 플레이
            audio.Play();
        }

        // One-shot effect components remove themselves after the clip's length times
        // Time.timeScale. Looping effects stay until StopSound or AllStopSound.
        if (bLoop == false
            && isBGM == false)
        {
            Destroy(audio, clip.length * Time.timeScale);
        }

        if (isBGM)
        {
            mBGMIndex = soundIndex;
        }
        else
        {
            List<AudioSource> sList;
            if (mSourceList.TryGetValue(soundIndex, out sList) == false)
            {
                sList = new List<AudioSource>();
                mSourceList.Add(soundIndex, sList);
            }
            else
            {
                // Components removed by the timed Destroy compare equal to null in Unity, so they
                // are pruned here before the new source is added.
                sList.RemoveAll(x => (x == null));
            }

            sList.Add(audio);
        }
    }

    public void StopSound(SoundID eType)
    {
        // Entries are matched by the SoundID's integer value.
        int soundIndex = (int)eType;
        List<AudioSource> sList;
        if (mSourceList.TryGetValue(soundIndex, out sList))
        {
            for (int i = 0; i < sList.Count; i++)
            {
                Destroy(sList[i]);
            }
            sList.Clear();

            mSourceList.Remove(soundIndex);
        }
    }

    public void AllStopSound()
    {
        // Music is unaffected because bgmSource is never added to mSourceList.
        Dictionary<int, List<AudioSource>>.Enumerator iter = mSourceList.GetEnumerator();
        while (iter.MoveNext())
        {
            List<AudioSource> sList = iter.Current.Value;
            for (int i = 0; i < sList.Count; i++)
            {
                Destroy(sList[i]);
            }
            sList.Clear();
        }
        mSourceList.Clear();
    }

    private void LoadResource(SoundInfo sInfo)
    {
        StringBuilder strBuilder = new StringBuilder();

        strBuilder.Append(sInfo.type == SoundType.eBGM ? BGM_PATH : EFFECTSOUND_PATH);
        strBuilder.Append(sInfo.soundFileName);

        AudioClip clip = null;
        // The cache is keyed by sound index and also stores null for clips Resources could not
        // find, so those are never loaded again and never play.
        if (mResourceList.TryGetValue(sInfo.iIndex, out clip) == false)
        {
            clip = Resources.Load<AudioClip>(strBuilder.ToString());
            mResourceList.Add(sInfo.iIndex, clip);
        }

        if (clip != null)
        {
            PlaySound(clip, sInfo.iIndex, sInfo.type == SoundType.eBGM, sInfo.bLoop, sInfo.fVolume);
        }
    }

    private void LoadDefaultSound(SoundID eType)
    {
        int index = (int)eType;

        StringBuilder strBuilder = new StringBuilder();
        strBuilder.Append(EFFECTSOUND_PATH);
        strBuilder.Append(eType.ToString());

        AudioClip clip = null;
        // Shares mResourceList with LoadResource, keyed by the enum's integer value.
        if (mResourceList.TryGetValue(index, out clip) == false)
        {
            clip = Resources.Load<AudioClip>(strBuilder.ToString());
            mResourceList.Add(index, clip);
        }

        if (clip != null)
        {
            PlaySound(clip, index, false, false, 1f);
        }
    }

    private void LoadAsset(SoundInfo sInfo)
    {
        // Bundle clips are not cached here. A missing asset, or one that is not an AudioClip,
        // yields null and nothing plays.
        AudioClip clip = MonoSingleton<AssetBundleManager>.Instance.GetPackingBundle(sInfo.soundFileName) as AudioClip;
        if (clip != null)
        {
            PlaySound(clip, sInfo.iIndex, sInfo.type == SoundType.eBGM, sInfo.bLoop, sInfo.fVolume);
        }
    }
}
