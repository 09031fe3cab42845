/*
 * Edits the auto-play switch and repeat count directly in TempValue while the popup is open, after
 * Open snapshots both values. Event_ESC writes that snapshot back, so only Click_Confirm keeps the
 * edits. Click_Confirm also turns auto-play off when the count is zero or less, and refreshes
 * BattleReadyUI before closing. Every count change goes through Fix_SetValue, which clamps the
 * count and then redraws the input.
 */
using UnityEngine;

public class AutoSettingUI : UIBase
{
 [SerializeField] private UIToggle[] toggleAutoStart;

 [SerializeField] private UIInput inputCount;
 
 [SerializeField] private GameObject goDisable;

    private bool mIsAuto;
    private int mAutoCount;
    
    public override void Open()
    {
        base.Open();
        
        // This snapshot is what Event_ESC restores when the popup is dismissed without confirming.
        mIsAuto = TempValue.IsAutoPlay;
        mAutoCount = TempValue.AutoPlayCount;
        
  if (TempValue.IsAutoPlay)
  {
   // Element 0 is the "on" toggle and element 1 the "off" toggle; Toggle_AutoStart reads only
   // element 0.
   toggleAutoStart[0].value = true;
  }
  else
  {
   toggleAutoStart[1].value = true;
  }
  
  // 비활성화
  NGUITools.SetActive(goDisable, !TempValue.IsAutoPlay);
        
        SetValue();
    }

    public override void Event_ESC()
    {
        TempValue.IsAutoPlay = mIsAuto;
        TempValue.AutoPlayCount = mAutoCount;
        
        base.Event_ESC();
    }
    
 public void Toggle_AutoStart()
 {
  TempValue.IsAutoPlay = toggleAutoStart[0].value;
  
  NGUITools.SetActive(goDisable, !TempValue.IsAutoPlay);
 }
 
 #region COUNT_SETTING
 
 public void Click_AddCount(GameObject go)
 {
  // The button's GameObject name is the amount to add, so a button named "10" adds 10.
  int count = int.Parse(go.name);
  TempValue.AutoPlayCount += count;

  Fix_SetValue();
 }
 
 public void Submit_SetCount()
 {
  int count;
  // When the text cannot be parsed, the count is kept and Fix_SetValue then overwrites the field
  // with it.
  if (int.TryParse(inputCount.value, out count))
   TempValue.AutoPlayCount = count; 
  
  Fix_SetValue();
 }

 /// <summary>
 /// 카운트 체크 수정.
 /// </summary>
 private void Fix_SetValue()
 {
  // 최대값
  VipBoonInfo boon = VipBoonTable.GetVipBoonInfo(VipInfo.BenefitType.eAutoPlay_Once);
  // The limit comes from the VIP level when an auto-play benefit entry exists, otherwise from the
  // fixed table maximum. With a limit of 50, a count of 45 plus 10 becomes 50, and a negative
  // count becomes 0.
  int maxCount = boon != null ? (int)VipTable.GetBenefit(MonoSingleton<UserInfo>.Instance.VIPInfo.VipLevel, VipInfo.BenefitType.eAutoPlay_Once) : GameInfoTable.MAX_AUTO_COUNT;
  
  // 제한
  if (TempValue.AutoPlayCount > maxCount)
   TempValue.AutoPlayCount = maxCount;
  else if (TempValue.AutoPlayCount < 0)
   TempValue.AutoPlayCount = 0;

  SetValue();
 }
 
 /// <summary>
 /// 값 세팅.
 /// </summary>
 private void SetValue()
 {
  // The count is padded to three digits, so 7 shows as "007" while 1234 stays "1234".
  inputCount.value = string.Format("{0:000}", TempValue.AutoPlayCount);
 }
 #endregion
 
 #region EVENT
 /// <summary>
 /// 자동 진행 설정 변경.
 /// </summary>    
 public void Click_Confirm()
 {
  if (TempValue.AutoPlayCount <= 0)
  {
   TempValue.IsAutoPlay = false;
  }
  
  BattleReadyUI ui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.BattleReadyUI) as BattleReadyUI;
  ui.Update_AutoUI();
  
  MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.AutoSettingUI, IsCloseDestroy);
 }
 #endregion
}
