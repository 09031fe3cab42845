/// <summary>
/// Hero portraits by card index, kept apart since they read the card table.
/// </summary>
public static partial class ImageManager
{
    public static void LoadHeroMiniImage(UITexture texture, int cardIndex)
    {
        CardInfo cardInfo = CardTable.GetCardInfo(cardIndex);
        if (cardInfo == null)
            return;

        LoadImage(texture, ImageType.Hero_Mini, cardInfo.image_name);
    }
}
