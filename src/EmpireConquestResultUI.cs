/*
 * Shows the points gained and the new total with commas, and on ESC goes back to the main scene
 * set to open Empire Conquest.
 */
using UnityEngine;

public class EmpireConquestResultUI : UIBase
{
    [SerializeField]
    private UILabel lbGetPoint;
    [SerializeField]
    private UILabel lbTotalPoint;

    public void SetResult(int getPoint, int totalPoint)
    {
        lbGetPoint.text = Utility.InsertComma(getPoint);
        lbTotalPoint.text = Utility.InsertComma(totalPoint);
    }

    public override void Event_ESC()
    {
        TempValue.FirstOpenType = TempValue.OpenUIType.EMPIRE_CONQUEST;
        MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, LoadingType.EMPIRE_CONQUEST);
    }
}
