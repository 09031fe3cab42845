using UnityEngine;

/// <summary>
/// Loads the game's images by kind and name from Resources/texture/. Where no art stands the
/// engine hands back a blank texture.
/// </summary>
public static partial class ImageManager
{
    public enum ImageType
    {
        NONE,
        BG,
        Mini_BG,
        Environment,
        Hero,
        Hero_BG,
        Hero_Mini,
        EquipIcon,
        ShopIcon,
        SkillIcon,
        Localization_Loading,
        Localization_Text,
    }

    public const string TEXTURE_PATH = "texture/";

    private static Texture GetTexture(ImageType type, string name)
    {
        string path = (type == ImageType.NONE) ? TEXTURE_PATH + name : string.Format("{0}{1}/{2}", TEXTURE_PATH, type, name);
        return Resources.Load<Texture>(path);
    }

    /// <summary>
    /// With no name the default image is shown; the callback runs once the texture is set.
    /// </summary>
    public static void LoadImage(UITexture texture, ImageType type, string name, string defaultName = null, System.Action callback = null)
    {
        if (texture == null)
            return;

        texture.mainTexture = GetTexture(type, string.IsNullOrEmpty(name) ? defaultName : name);

        if (callback != null)
            callback();
    }

    public static void LoadMaterialImage(Material material, ImageType type, string name)
    {
        material.mainTexture = GetTexture(type, name);
    }

    public static void LoadHeroMeshImage(MeshRenderer renderer, string name)
    {
        renderer.material.mainTexture = GetTexture(ImageType.Hero, name);
    }

    public static void SetImageToRes(UITexture texture, string path, string name)
    {
        texture.mainTexture = Resources.Load<Texture>(path + name);
    }

    public static void SetImageToRes(Material material, string path, string name)
    {
        material.mainTexture = Resources.Load<Texture>(path + name);
    }
}
