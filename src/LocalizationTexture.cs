/*
 * Picks a language-specific texture when the component wakes and assigns it either to the
 * renderer's material or to a sibling UITexture. Depending on the serialized settings, the texture
 * is loaded from resources or through ImageManager.
 */
using UnityEngine;

public class LocalizationTexture: MonoBehaviour {
	public enum TextureType: int {
		Material = 0,
		UITexture = 1
	}

	[HideInInspector]
	[SerializeField]
	bool mIsResource;

	[HideInInspector]
	[SerializeField]
	ImageManager.ImageType mImageType;

	[HideInInspector]
	[SerializeField]
	TextureType mTextureType;

	[HideInInspector]
	[SerializeField]
	string mImageName;

	private void Awake() {
		// Without a configured name, no texture is assigned.
		if (string.IsNullOrEmpty(mImageName)) return;
		
		string image = mImageName;
		if (OptionConfig.Language != GameLanguage.EN) {
			// For non-English languages, the enum's integer is appended to the name; for example,
			// "logo" with language value 2 gives "logo_2".
			image = string.Format ("{0}_{1}", mImageName, (int)OptionConfig.Language);
		}

		if (mTextureType == TextureType.Material) {
			Material material = renderer.material;
			if(mIsResource) {
				ImageManager.SetImageToRes(material, "texture/", image);
			} else {
				ImageManager.LoadMaterialImage(material, mImageType, mImageName);
			}
		} else if (mTextureType == TextureType.UITexture) {
			UITexture uiTexture = GetComponent<UITexture>();
			if(mIsResource) {
				uiTexture.ImageType = ImageManager.ImageType.NONE;
				ImageManager.SetImageToRes(uiTexture, "texture/", image);
			} else {
				ImageManager.LoadImage(uiTexture, mImageType, mImageName);
			}
		}
	}
}
