/*
 * A static type-to-instance map: Add overwrites any entry for the type, Remove drops it only for
 * the same instance, and DeleteSingleton unregisters the entry and destroys its whole game object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every MonoSingleton made so far, by type. A destroyed singleton reads as missing.
/// </summary>
public static class SingletonList
{
    private static Dictionary<Type, MonoBehaviour> mList = new Dictionary<Type, MonoBehaviour>();

    public static void Add(Type type, MonoBehaviour singleton)
    {
        mList[type] = singleton;
    }

    public static void Remove(Type type, MonoBehaviour singleton)
    {
        MonoBehaviour current = null;
        // Matching the instance keeps a second copy being removed from unregistering the one still
        // registered.
        if (mList.TryGetValue(type, out current) && current == singleton)
        {
            mList.Remove(type);
        }
    }

    public static bool IsExist<T>() where T : MonoBehaviour
    {
        MonoBehaviour singleton = null;
        // Unity's overloaded null test is true for a destroyed object, so a stale entry counts as
        // missing.
        return mList.TryGetValue(typeof(T), out singleton) && singleton != null;
    }

    public static void DeleteSingleton<T>() where T : MonoBehaviour
    {
        MonoBehaviour singleton = null;
        if (mList.TryGetValue(typeof(T), out singleton))
        {
            mList.Remove(typeof(T));
            if (singleton != null)
            {
                UnityEngine.Object.Destroy(singleton.gameObject);
            }
        }
    }

    public static void Clear()
    {
        mList.Clear();
    }
}
