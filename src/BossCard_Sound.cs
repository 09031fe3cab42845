/*
 * Plays named sound clips in step with the boss animations and ignores a repeat of the clip still
 * marked as playing.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// 보스 카드 애니메이션에 맞춘 사운드 플레이 스크립트
/// </summary>
public class BossCard_Sound: MonoBehaviour
{
    #region inspector

    [SerializeField] private GameObject goSoundRoot = null; // 사운드가 있는 루트

    #endregion
    
    Dictionary<string, AudioSource> mSoundList = new Dictionary<string, AudioSource>();
    string mPlaySound = string.Empty;
    
    // Awake
    // The sounds get to the list.
    void Awake()
    {
        // Includes inactive children. Sources are keyed by GameObject name, so Dictionary.Add
        // throws if two of them share a name.
        AudioSource[] soundSources = goSoundRoot.GetComponentsInChildren<AudioSource>(true);
        for( int iNum=0; iNum<soundSources.Length; ++iNum )
        	mSoundList.Add(soundSources[iNum].name, soundSources[iNum]);
    }
    
    /// <summary>
    /// Does nothing when the effect volume is 0, the name is unknown or the same name is still
    /// marked. The mark is cleared after the clip's length, so a sound can play again only after
    /// its previous play would have finished.
    /// </summary>
    public void PlaySound(string sound)
    {
		if( OptionConfig.EffectSoundVolume == 0f )			return;
        if( sound.Equals(mPlaySound) )						return;
        
        AudioSource source = null;
        if( mSoundList.TryGetValue(sound, out source) == false )			return;
        
        source.volume = OptionConfig.EffectSoundVolume;
        source.Play();
        mPlaySound = sound;
        
        // 소리가 끝나면 컨트롤로 제거
        StartCoroutine(StopSound_CR(source.clip.length));
    }
    
    public void StopSound()
    {
    	Dictionary<string, AudioSource>.Enumerator iter = mSoundList.GetEnumerator();
    	while( iter.MoveNext() )
    	{
    		AudioSource source = iter.Current.Value;
    		source.Stop();	
    	}
    }
    
    IEnumerator StopSound_CR(float time)
    {
    	yield return StartCoroutine(new WaitForRealSeconds(time, false));
    	mPlaySound = string.Empty;
    }
}
