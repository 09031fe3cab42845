using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Loads every table class of the game from Resources/Table/ClassName: a TableBase from
/// tab-separated rows, a TableBase_Json from one JSON object.
/// </summary>
public class TableManager : MonoSingleton<TableManager>
{
    const string TABLE_PATH = "Table/";

    List<TableBase> mTables = new List<TableBase>();
    List<TableBase_Json> mJsonTables = new List<TableBase_Json>();

    void CreateTables()
    {
        foreach (Type type in typeof(TableBase).Assembly.GetTypes())
        {
            if (type.IsAbstract)
                continue;

            if (type.IsSubclassOf(typeof(TableBase)))
                mTables.Add((TableBase)Activator.CreateInstance(type));
            else if (type.IsSubclassOf(typeof(TableBase_Json)))
                mJsonTables.Add((TableBase_Json)Activator.CreateInstance(type));
        }
    }

    /// <summary>
    /// Every table is cleared before any is read, since some tables fill lists they share
    /// (DungeonTableManager).
    /// </summary>
    public void AllTableLoad()
    {
        if (mTables.Count == 0 && mJsonTables.Count == 0)
            CreateTables();

        for (int i = 0; i < mTables.Count; ++i)
            mTables[i].Clear();
        for (int i = 0; i < mJsonTables.Count; ++i)
            mJsonTables[i].Clear();

        for (int i = 0; i < mTables.Count; ++i)
        {
            string text = LoadText(mTables[i].GetType().Name);
            if (text != null)
                mTables[i].Load(text);
        }

        for (int i = 0; i < mJsonTables.Count; ++i)
        {
            string text = LoadText(mJsonTables[i].GetType().Name);
            if (text != null)
                mJsonTables[i].Load(text);
        }
    }

    string LoadText(string name)
    {
        TextAsset asset = Resources.Load(TABLE_PATH + name) as TextAsset;
        if (asset == null)
        {
            LogManager.Log(LogType.Warning, "[TableManager] not found table : {0}", name);
            return null;
        }

        return asset.text;
    }
}
