using UnityEngine;

/// <summary>
/// A table kept as a ScriptableObject asset under Resources, named after its type and loaded on
/// the first use; if loading fails, the next access tries again.
/// </summary>
public class ScTableBase<T> : ScriptableObject where T : ScTableBase<T>
{
    static T mInstance = null;

    public static T Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = Resources.Load<T>(typeof(T).Name);
            }
            return mInstance;
        }
    }
}
