using UnityEngine;

/// <summary>
/// Root of a map scene (`map_*`): once loaded, it hands itself to GameManager, and the battle or
/// adventure scene that loaded it takes it under its own map parent.
/// </summary>
public class MapRoot : MonoBehaviour
{
	void Awake()
	{
		MonoSingleton<GameManager>.Instance.LoadMapTransform = transform;
	}
}
