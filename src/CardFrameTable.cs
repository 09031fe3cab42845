/*
 * Stores card frame art data in a ScriptableObject asset that is loaded lazily from Resources,
 * using the class name as the asset path. Each CardFrameInfo entry keeps a front and a back string
 * for each of four CardProperty values, plus a slot string, a texture and a rarity message id.
 * GetCardFrameInfo selects an entry by a 1-based grade, and the get and set helpers route a
 * property to its matching field.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CardFrameInfo
{
    public string Af;
    public string Df;
    public string Hf;
    public string Wf;
    public string Ab;
    public string Db;
    public string Hb;
    public string Wb;
    public string Slot;
    public Texture Tex;

    public MessageID RarityId;

    /// <summary>
    /// Properties outside the four handled cases fall through to string.Empty.
    /// </summary>
    public string GetFront(CardProperty cp)
    {
        switch (cp)
        {
            case CardProperty.Attack:
                return Af;
            case CardProperty.Defence:
                return Df;
            case CardProperty.Support:
                return Hf;
            case CardProperty.Magic:
                return Wf;
        }
        return string.Empty;
    }

    public string GetBack(CardProperty cp)
    {
        switch (cp)
        {
            case CardProperty.Attack:
                return Ab;
            case CardProperty.Defence:
                return Db;
            case CardProperty.Support:
                return Hb;
            case CardProperty.Magic:
                return Wb;
        }
        return string.Empty;
    }

    /// <summary>
    /// A property outside the four cases leaves every field unchanged.
    /// </summary>
    public void SetFront(CardProperty cp, string value)
    {
        switch (cp)
        {
            case CardProperty.Attack:
                Af = value;
                break;
            case CardProperty.Defence:
                Df = value;
                break;
            case CardProperty.Support:
                Hf = value;
                break;
            case CardProperty.Magic:
                Wf = value;
                break;
        }
    }

    public void SetBack(CardProperty cp, string value)
    {
        switch (cp)
        {
            case CardProperty.Attack:
                Ab = value;
                break;
            case CardProperty.Defence:
                Db = value;
                break;
            case CardProperty.Support:
                Hb = value;
                break;
            case CardProperty.Magic:
                Wb = value;
                break;
        }
    }
}

public class CardFrameTable : ScriptableObject
{
    private static CardFrameTable mInstance = null;
    public static CardFrameTable Instance
    {
        get
        {
            // Loaded once and cached; if no asset is found, Resources.Load returns null and the
            // next access tries again.
            if (mInstance == null)
            {
                mInstance = Resources.Load<CardFrameTable>(typeof(CardFrameTable).Name);
            }
            return mInstance;
        }
    }

    [SerializeField]
    public List<CardFrameInfo> Info;

    /// <summary>
    /// Grade 1 reads Info[0], so Info must hold at least birth_grade entries.
    /// </summary>
    public CardFrameInfo GetCardFrameInfo(int birth_grade)
    {
        return Info[birth_grade - 1];
    }
}
