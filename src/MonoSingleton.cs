using UnityEngine;

/// <summary>
/// One instance per type, made on first use as a GameObject carrying the component. Every
/// singleton but DontDestroy itself is kept under the DontDestroy root, so it outlives scene loads.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T mInstance;

    public static T Instance
    {
        get
        {
            // A destroyed instance compares equal to null, so it is made again.
            if (mInstance == null)
            {
                mInstance = Object.FindObjectOfType(typeof(T)) as T;
                if (mInstance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    if (typeof(T) != typeof(DontDestroy))
                    {
                        go.transform.parent = MonoSingleton<DontDestroy>.Instance.transform;
                    }
                    mInstance = go.AddComponent<T>();
                }
                SingletonList.Add(typeof(T), mInstance);
            }
            return mInstance;
        }
    }

    public virtual void OnDestroy()
    {
        SingletonList.Remove(typeof(T), this);
        if (mInstance == this)
        {
            mInstance = null;
        }
    }

    public void Destroy()
    {
        SingletonList.DeleteSingleton<T>();
        mInstance = null;
    }
}
