/*
 * Loading screen. SetLoading zeroes the gauge and, when LoadingTable has data for the type, sets
 * the tip text and loads the numbered image. SetGuage updates the fill afterward, and ESC is
 * ignored.
 */
using UnityEngine;

public class LoadingUI : UIBase {

    [SerializeField] private UITexture  texImage;
    [SerializeField] private UITexture  texGuage;
    [SerializeField] private UILabel    lbTip;

    public float SetGuage   { set { texGuage.fillAmount = value; } }

    public override void Event_ESC() { }

    public void SetLoading(LoadingType type) {
        texGuage.fillAmount     = 0.0f;

        int nSprNum             = 0;
        int nTxtNum             = 0;
        if ( LoadingTable.GetLoadingData(type, out nSprNum, out nTxtNum) ) 
        {
            lbTip.text          = MessageManager.GetMessage(nTxtNum);

            // Two-digit padding: image number 7 loads "img_loading_07". When the table has no
            // data, the previous tip and image stay.
            string strPath      = string.Format("img_loading_{0:00}", nSprNum);
            ImageManager.LoadImage(texImage, ImageManager.ImageType.Localization_Loading, strPath);
        }
    }
}
