/*
 * Animates the boss model in a boss battle. SetBossCard binds it to its BattleCard and boss type.
 * PlaySkill picks an attack animation and starts a type-specific coroutine that times the damage,
 * the hit effects and the end of the turn. Hit and Die drive the reactions. SetBossCard must be
 * called before PlaySkill because the stored type decides which coroutine runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BossCard : MonoBehaviour {

	[SerializeField] Transform tfMesh	= null;
	[SerializeField] Animator animator	= null;
	[SerializeField] Animator animator_landing = null;
	[SerializeField] Animator animator_Camera = null;
	[SerializeField] EffectProperty effBreath = null;
	[SerializeField] EffectProperty effBreathReady = null;
	
	/// <summary>
	/// Set by SetBossCard; only ANCIENT and CREATION start an attack coroutine in PlaySkill.
	/// </summary>
	EquipDungeonType mBossType;
	BattleCard mCurrCard;

	public EquipDungeonType GetBossType { get { return mBossType; } }
	public Animator GetCameraAnim { get { return animator_Camera; } }
	public Transform GetMeshTransform { get { return tfMesh; } }
	public bool SetBreathReady { set { NGUITools.SetActive(effBreathReady.gameObject, value); } }

	#region Method
	
	/// <summary>
	/// 보스 카드 정보를 설정한다.
	/// </summary>
	public void SetBossCard(BattleCard boss, EquipDungeonType bossType)
	{
		mCurrCard = boss;
		mBossType = bossType;
		
		// 보체가 들고간 카드의 이펙트 스크립트가 남아있을 수 있기 때문에 삭제해줍니다.
		iTween[] tmp = tfMesh.GetComponents<iTween> ();
		for (int i = 0; i < tmp.Length; ++i) NGUITools.Destroy (tmp[i]);

		NGUITools.SetActive(animator_Camera.gameObject, true);
		tfMesh.localRotation = Quaternion.Euler(0, 180.0f, 0);
	}
	
	/// <summary>
	/// Used when the intro is cut short: stops the camera animator, returns the body to idle and
	/// hides any breath effect.
	/// </summary>
	public void ForceEndCutScene()
	{
		NGUITools.SetActive(animator_Camera.gameObject, false);
		animator.Play("idle");
		
		if ( effBreath != null )	effBreath.Hide(0);
		
		if( mBossType == EquipDungeonType.CREATION )		// 드래곤은 착지모션 실패
		{
			animator_landing.Play("dragon_camera", 0, 1f);		// 마지막 프레임으로 이동
		}
	}
	
	public void SetFear()
	{
		animator.SetTrigger("Fear");
	}

	/// <summary>
	/// attackType is the skill's slot among the card's three skill indices plus one, or 0 when none
	/// match. For example, a skill in slot 1 gives attackType 2 and the animator receives 3. The
	/// look point keeps the mesh's own height, so the mesh turns only in yaw toward the first
	/// target, and targets must not be empty.
	/// </summary>
	public void PlaySkill(BattleCard battleCard, List<BattleCard> targets, SkillInfo skillInfo, int skillLevel)
	{
		// 스킬로 애니메이션 번호를 나눈다.
		int attackType = 0;
		for( int i=0; i<3; ++i )
		{
			if( skillInfo.index == battleCard.GetUserCardInfo.SkillIndex[i] )
			{
				attackType = i+1;
				break;
			}
		}
		
		// 보스는 무조건 3가지 애니메이션을 소유함 = 0, 1, 2
		animator.SetInteger("AttackType", attackType + 1);
		Vector3 pos = new Vector3( targets[0].transform.position.x, tfMesh.position.y, targets[0].transform.position.z);
		tfMesh.LookAt(pos);
		if( mBossType == EquipDungeonType.ANCIENT )
		{
			StartCoroutine(Play_Gilgamesh(attackType, targets, skillInfo, skillLevel));		
		}
		else if( mBossType == EquipDungeonType.CREATION )
		{
			StartCoroutine(Play_Dragon(attackType, targets, skillInfo, skillLevel));		
		}
		
		// 스킬 이름 표시
		if( skillInfo.index > 10 )		mCurrCard.HudItem.ShowSkillName(skillInfo, string.Empty);
	}
	/// <summary>
	/// Waits until layer 0 reaches idle, then waits a per-type lead before the damage and a
	/// per-type tail before ending the turn. For attackType 2 the hits skip the sub-effect checks,
	/// and the sub-skill is applied to the boss itself after the tail. That turn lasts 0.536 + 1.81
	/// + 1 = 3.346 s after idle.
	/// </summary>
	IEnumerator Play_Gilgamesh(int attackType, List<BattleCard> targets, SkillInfo skillInfo, int skillLevel)
	{
		while( !animator.GetCurrentAnimatorStateInfo(0).IsName("idle") )	yield return null;
			
		// 애니메이션마다 시간 차등지급
		float animationWaitTime = 0;
		string hitEffectName = string.Empty;
		if( attackType == 0 )
		{
			animationWaitTime = 0.67f;
			hitEffectName = "hit_skill_sturndam";
			yield return new WaitForSeconds(0.67f);
		}
		else if( attackType == 1 )
		{
			animationWaitTime = 1f;
			hitEffectName = "hit_skill_sturndam";
			yield return new WaitForSeconds(0.536f);
		}
		else if( attackType == 2 )
		{
			animationWaitTime = 1.81f;
			hitEffectName = "hit_giant_breath";
			yield return new WaitForSeconds(0.536f);
		}

		// 애니메이션 번호 제거
		animator.SetInteger("AttackType", 0);
		
		// 시전 직후 대상에게 데미지
		for( int i=0; i<targets.Count; ++i )
		{
			BattleCard target = targets[i];
			
			// 전체공격은 서브스킬 적용 딜레이 적용되도록 수정
			if( attackType == 2 )
				MonoSingleton<BattleManager>.Instance.Attack(mCurrCard, target, skillInfo, skillLevel, 0, 0);
			else
				MonoSingleton<BattleManager>.Instance.Attack(mCurrCard, target, skillInfo, skillLevel, 0, BattleManager.CHECK_SUBEFFECT | BattleManager.ADD_IMMEDIATELY_EFFECT);

			// 히트 이펙트
			MonoSingleton<EffectManager>.Instance.GetSkillEffect(hitEffectName, "hit", target.GetAction.GetEffectPos, 1.5f);
		}
		
		yield return new WaitForSeconds(animationWaitTime);
		
		if( attackType == 2 )
		{
			MonoSingleton<BattleManager>.Instance.CheckSubSkill(0, skillInfo, skillLevel, mCurrCard, mCurrCard, false, false);
			MonoSingleton<EffectManager>.Instance.GetSkillEffect("hit_skill_defup", "hit", mCurrCard.GetAction.GetEffectPos, 2f);
			yield return new WaitForSeconds(1f);
		}
		
		// 턴 종료
		mCurrCard.EndTurnProcess();
	}
	/// <summary>
	/// Follows the same steps as Play_Gilgamesh, but every type checks sub-effects on the hit and
	/// there is no self sub-skill. With attackType 0, for example, the hits land 0.77 s after idle,
	/// and the turn ends one frame plus 1.67 s later.
	/// </summary>
	IEnumerator Play_Dragon(int attackType, List<BattleCard> targets, SkillInfo skillInfo, int skillLevel)
	{
		while( !animator.GetCurrentAnimatorStateInfo(0).IsName("idle") )	yield return null;
			
		// 애니메이션마다 시간 차등지급
		float animationWaitTime = 0;
		string hitEffectName = string.Empty;
		if( attackType == 0 )
		{
			animationWaitTime = 1.67f;
			hitEffectName = "hit_dragon_bite";
			yield return new WaitForSeconds(0.77f);
		}
		else if( attackType == 1 )
		{
			animationWaitTime = 2.5f;
			hitEffectName = "hit_skill_sturndam";
			yield return new WaitForSeconds(0.83f);
		}
		else if( attackType == 2 )
		{
			animationWaitTime = 2.7f;
			hitEffectName = "hit_skill_atkhard";
			yield return new WaitForSeconds(0.8f);
			SetBreathReady = false;			// 브레스 제거 ready
		}
		
		// 애니메이션 번호 제거
		animator.SetInteger("AttackType", 0);
		
		// 시전 직후 대상에게 데미지
		for( int i=0; i<targets.Count; ++i )
		{
			BattleCard target = targets[i];
			MonoSingleton<BattleManager>.Instance.Attack(mCurrCard, target, skillInfo, skillLevel, 0, BattleManager.CHECK_SUBEFFECT | BattleManager.ADD_IMMEDIATELY_EFFECT);
			
			// 히트 이펙트
			MonoSingleton<EffectManager>.Instance.GetSkillEffect(hitEffectName, "hit", target.GetAction.GetEffectPos, 1.5f);
		}
		yield return null;
		
		yield return new WaitForSeconds(animationWaitTime);
		
		// 턴 종료
		mCurrCard.EndTurnProcess();
	}
	
	/// <summary>
	/// Even values play getHitLeft and odd values play getHitRight. Attacker 3 gives 3 % 2 = 1, so
	/// getHitRight plays from its first frame.
	/// </summary>
	public void Hit(int attacker)
	{
		string animationName = attacker % 2 == 0 ? "getHitLeft" : "getHitRight";  // 좌측 - 우측
		animator.Play(animationName, 0, 0);
	}
	
	/// <summary>
	/// Uses a bool rather than a trigger, so the death state stays requested until something clears
	/// it.
	/// </summary>
	public void Die()
	{
		animator.SetBool("Death", true);
	}

	#endregion
}
