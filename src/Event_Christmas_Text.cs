/*
 * Shows one letter tile with the user's count. Counts above zero use the battle-icon atlas and the
 * "on" sprite; zero or less uses the event atlas and the "off" sprite.
 */
using UnityEngine;

public class Event_Christmas_Text : MonoBehaviour
{
    [SerializeField]
    private UIAtlas atlasEvent;

    [SerializeField]
    private UIAtlas atlasBattleIcon;



    [SerializeField]
    private UILabel lbCount;

    [SerializeField]
    private UISprite spChar;
    
    public void Set(char c, int count)
    {
        this.lbCount.text = count.ToString();
        if (0 < count)
        {
            this.spChar.atlas = this.atlasBattleIcon;
            this.spChar.spriteName = string.Format("text_christmas_{0}_on", c);
        }
        else
        {
            this.spChar.atlas = this.atlasEvent;
            this.spChar.spriteName = string.Format("text_christmas_{0}_off", c);
        }
        // Resizes the sprite to its native size, since the atlas and sprite may have changed.
        this.spChar.MakePixelPerfect();
    }
}
