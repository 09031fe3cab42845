// Stand-in for NGUI's UIAtlas: the sprite sheet a UISprite draws from. No art is loaded, so it
// only names the sheet (the object's name) that sprites are assigned to.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
