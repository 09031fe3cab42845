/*
 * Drives one battle skill button. Set_Skill stores the attack type and SkillInfo, shows the
 * leader, inactive-leader or passive badge, loads the icon and clears the effects; Set_CoolTime
 * and Set_Lock then layer the cooldown and the debuff lock on top. Taps go to Click_Icon, which
 * acts by skill type. A basic attack is selected on the first tap and ends the turn on the second,
 * an active skill is selected once and shows its tooltip, and other types only show a tooltip. The
 * selected flag is cleared by HideEffect.
 */
using UnityEngine;



/// <summary>
 
/// 스킬 아이콘.
/// </summary>
public class Battle_SkillIcon : MonoBehaviour
{
 [SerializeField] private UITexture texIcon;
 
 [SerializeField] private GameObject goTouchEffect;
 
 [SerializeField] private UISprite spSelectEffect;
 
 [SerializeField] private UISprite spCoolTime;
 
 [SerializeField] private UILabel lbCoolTime;
 

 
 [SerializeField] private GameObject goLeader;
 
 [SerializeField] private GameObject goInactiveLeader;
 
 [SerializeField] private GameObject goPassive;
 
 [SerializeField] private UISprite spDebuff;
 
 private BattleUI mBattleUI;

    // 타입
    private int mAttackType;
    
 private SkillInfo mSkillInfo;

    private bool mIsSelected;

    private void Start()
    {
        // Looked up once; every tooltip call below checks it for null first.
        mBattleUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.BattleUI) as BattleUI;
    }

    /// <summary>
    /// 스킬 타입 세팅.
    /// </summary>    
    public void Set_Skill(int type, bool activeLeader, SkillInfo skillInfo)
    {
        mAttackType = type;
  mSkillInfo = skillInfo;
        
  // 스킬 타입
  if (mSkillInfo.skill_type == SkillInfo.SkillType.LEADER)
  {
   // A leader skill keeps its badge and adds goInactiveLeader on top when activeLeader is false.
   NGUITools.SetActive(goLeader, true);
   
   // 비활성화 리더
   NGUITools.SetActive(goInactiveLeader, !activeLeader);
  }
  else
  {
   NGUITools.SetActive(goLeader, false);
   NGUITools.SetActive(goInactiveLeader, false);
   
   // 패시브
   NGUITools.SetActive(goPassive, mSkillInfo.skill_type == SkillInfo.SkillType.PASSIVE);
  }
  
  // 스킬 폴더 이미지
  if (!mSkillInfo.skill_icon.Equals("-"))
  {
   // A skill_icon of "-" skips loading, so the texture keeps whatever it showed before.
   ImageManager.LoadImage(texIcon, ImageManager.ImageType.SkillIcon, mSkillInfo.skill_icon);
  }
  
  // 이펙트 끄기
  NGUITools.SetActive(goTouchEffect, false);
  NGUITools.SetActive(spSelectEffect.gameObject, false);
  
  // 디버프 끄기
  NGUITools.SetActive(spDebuff.gameObject, false);
    }

 /// <summary>
 /// 재사용 대기턴 설정.
 /// </summary>    
 public void Set_CoolTime(int remain, int max)
 {
  // Zero remaining turns hides the overlay sprite together with its child label.
  if (remain == 0)
  {
   NGUITools.SetActive(spCoolTime.gameObject, false);
  }
  else
  {
   NGUITools.SetActive(spCoolTime.gameObject, true);
   // The float cast matters: 2 remaining of 4 gives a fill of 0.5, where integer division would
   // give 0.
   spCoolTime.fillAmount = (float)remain / max;
   lbCoolTime.text = remain.ToString();
  }
 }

 /// <summary>
 /// 리뉴얼_잠김_버프/디버프.
 /// </summary>    
 public void Set_Lock(SubSkillType type)
 {
  // Only active skills can show the lock; basic, leader and passive icons ignore it.
  if (mSkillInfo.skill_type != SkillInfo.SkillType.ACTIVE)
   return;
  
  // When the type has no debuff entry, nothing changes. The debuff sprite is hidden again only by
  // Set_Skill.
  SkillSubInfo subInfo = SkillSubTable.GetSkillSubInfo(type, SkillSubInfo.BuffType.DEBUFF);
  if (subInfo != null)
  {
   spDebuff.spriteName = subInfo.sub_icon_name;
         NGUITools.SetActive(spDebuff.gameObject, true);
  }
 }

 /// <summary>
 /// 선택 이펙트 표시.
 /// </summary>
 private void ShowSelectEffect()
 {
  if (mSkillInfo.skill_type == SkillInfo.SkillType.ACTIVE || mSkillInfo.skill_type == SkillInfo.SkillType.NONE)
  {
   spSelectEffect.alpha = 0.3f;
   NGUITools.SetActive(spSelectEffect.gameObject, true);
   
   // Starting from alpha 0.3, the sprite fades up to full alpha over 0.7 seconds and back,
   // repeating.
   TweenAlpha ta = TweenAlpha.Begin(spSelectEffect.gameObject, 0.7f, 1);
   ta.style = UITweener.Style.PingPong;
   ta.zeroStop = true;
  }
 }
 
 /// <summary>
 /// 이펙트 숨기기.
 /// </summary>
 public void HideEffect()
 {
  mIsSelected = false;
  
  NGUITools.SetActive(goTouchEffect, false);
  NGUITools.SetActive(spSelectEffect.gameObject, false);
 }

    /// <summary>
    /// 스킬 선택.
    /// </summary>
    public void Click_Icon()
    {
        // 기본 공격
        if (mSkillInfo.skill_type == SkillInfo.SkillType.NONE)
        {
            // 턴 종료 버튼
            if (mIsSelected)
            {
                // A second tap on an already selected basic attack ends the turn instead of
                // attacking again.
                MonoSingleton<BattleManager>.Instance.GetCurrTurn.Tween(BattleTweenType.eTurnOff);
                mBattleUI.Close_SkillUI();
            }
            // 기본공격
            else
            {
                if (mBattleUI != null)
                {
                    mIsSelected = true;

                    NGUITools.SetActive(goTouchEffect, true);
                    NGUITools.SetActive(spSelectEffect.gameObject, true);

                    // Sends the chosen attack to the battle manager; the touch and select effects
                    // stay on until HideEffect.
                    MonoSingleton<BattleManager>.Instance.Select_AttackType_Manual(mAttackType, mSkillInfo);

          mBattleUI.ShowSkipTooltip(mSkillInfo);
                }
            }
        }
        else if (mSkillInfo.skill_type == SkillInfo.SkillType.ACTIVE)
        {
            // Repeated taps do not send the selection again, but the tooltip below appears on
            // every tap.
            if (!mIsSelected)
            {
                mIsSelected = true;
                
                NGUITools.SetActive(goTouchEffect, true);
                NGUITools.SetActive(spSelectEffect.gameObject, true);
                
                MonoSingleton<BattleManager>.Instance.Select_AttackType_Manual(mAttackType, mSkillInfo);
            }
            
            if (mBattleUI != null)
                mBattleUI.ShowTooltip(mAttackType);
        }
        else
        {
            if (mBattleUI != null)
                mBattleUI.ShowTooltip(mAttackType);
        }
    }

 /// <summary>
 /// 전투 튜토리얼에서만 쓰는 방식입니다.
 /// </summary>
 public void Tutorial_Click()
 {
  // 기본공격
        
  mIsSelected = true;
  
  // Unlike Click_Icon, this sets only the flag and the effects and sends no selection to
  // BattleManager.
  NGUITools.SetActive(goTouchEffect, true);
  NGUITools.SetActive(spSelectEffect.gameObject, true);
 }
 
    public void ShowTooltip()
    {
        if (mBattleUI != null)
            mBattleUI.ShowTooltip(mAttackType);
    }
}
