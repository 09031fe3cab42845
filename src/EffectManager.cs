using UnityEngine;
using System.Collections;

/// <summary>
/// Makes the battle effects from their prefabs under Resources/effect: skill effects (carrying
/// SkillEffect), hit effects that remove themselves after their time, and the card state effects
/// of EffectTable (carrying EffectProperty).
/// </summary>
public class EffectManager : MonoSingleton<EffectManager>
{
	readonly string EFFECT_PATH = "effect/";

	/// <summary>
	/// Skill effect placed at pos. It is kept under this manager, so it plays on even when the card
	/// it stands on is hidden.
	/// </summary>
	public GameObject GetSkillEffect(string effectName, Transform pos)
	{
		GameObject goEffect = LoadEffect(EFFECT_PATH + effectName, effectName, transform);
		goEffect.transform.position = pos.position;
		if (goEffect.GetComponent<SkillEffect>() == null)
			goEffect.AddComponent<SkillEffect>();
		return goEffect;
	}

	/// <summary>
	/// One-off effect of the given kind ("hit", "casting") at pos, removed after lifeTime seconds.
	/// </summary>
	public GameObject GetSkillEffect(string effectName, string type, Transform pos, float lifeTime = 1f)
	{
		GameObject goEffect = LoadEffect(string.Format("{0}{1}/{2}", EFFECT_PATH, type, effectName), effectName, transform);
		goEffect.transform.position = pos.position;
		StartCoroutine(Remove_CR(goEffect, lifeTime));
		return goEffect;
	}

	/// <summary>
	/// State effect of a card, made under parent; it shows only when isActive or once played.
	/// </summary>
	public GameObject GetEffect(EffectID id, Transform parent, bool isActive)
	{
		EffectInfo info = EffectTable.GetEffectInfo(id);
		string fileName = (info != null) ? info.file_name : id.ToString();
		GameObject goEffect = LoadEffect(EFFECT_PATH + fileName, fileName, parent);
		goEffect.transform.localPosition = Vector3.zero;
		if (goEffect.GetComponent<EffectProperty>() == null)
			goEffect.AddComponent<EffectProperty>();
		NGUITools.SetActive(goEffect, isActive);
		return goEffect;
	}

	private GameObject LoadEffect(string path, string effectName, Transform parent)
	{
		GameObject prefab = Resources.Load(path) as GameObject;
		GameObject goEffect = (prefab != null) ? Instantiate(prefab) as GameObject : new GameObject(effectName);
		goEffect.transform.parent = parent;
		return goEffect;
	}

	IEnumerator Remove_CR(GameObject goEffect, float lifeTime)
	{
		yield return new WaitForSeconds(lifeTime);
		if (goEffect != null)
			Destroy(goEffect);
	}
}
