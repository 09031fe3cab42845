/*
 * Keeps its object across scene loads and clears SingletonList when destroyed.
 */
using UnityEngine;

public class DontDestroy : MonoSingleton<DontDestroy>
{
    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    public override void OnDestroy()
    {
        SingletonList.Clear();
    }
}
