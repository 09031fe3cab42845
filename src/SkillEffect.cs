using UnityEngine;
using System.Collections;

/// <summary>
/// Effect object of one skill action. The casting, bullet and hit effects have no art here: each
/// one shows its blank effect object for as long as it would play and then calls back.
/// </summary>
public class SkillEffect : MonoBehaviour
{
	readonly float BULLET_TIME = 0.3f;
	readonly float HIT_TIME = 0.3f;

	public void PlayCasting(float time, string effectName)
	{
		MonoSingleton<EffectManager>.Instance.GetSkillEffect(effectName, "casting", transform, time);
	}

	/// <summary>
	/// Shot number num flies to the target; callback gets the number and the target on arrival.
	/// </summary>
	public void PlayBullet(int num, BattleCard target, System.Action<int, BattleCard> callback)
	{
		StartCoroutine(PlayBullet_CR(num, target, callback));
	}

	IEnumerator PlayBullet_CR(int shot, BattleCard target, System.Action<int, BattleCard> callback)
	{
		yield return new WaitForSeconds(BULLET_TIME);
		if (callback != null)
			callback(shot, target);
	}

	/// <summary>
	/// Hit number num plays on the target; callback runs when it is over.
	/// </summary>
	public void PlayHit(int num, BattleCard target, System.Action callback)
	{
		MonoSingleton<EffectManager>.Instance.GetSkillEffect(string.Format("{0}_hit_{1}", name, num), "hit", target.GetAction.GetEffectPos, HIT_TIME);
		StartCoroutine(PlayHit_CR(callback));
	}

	IEnumerator PlayHit_CR(System.Action callback)
	{
		yield return new WaitForSeconds(HIT_TIME);
		if (callback != null)
			callback();
	}
}
