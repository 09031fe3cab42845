/*
 * Drives the on-board motion and effects of one battle card through iTween: entrance, turn start
 * and end, attacks, being hit and dying. Tweens move this object and its parent pivot, and rotate
 * the pivot back to its own parent's rotation. Attack helpers store a System.Action in
 * mTweenCallback, and iTween oncomplete messages or coroutines reach TweenAttackEnd to run it.
 * Effects are cached per EffectID and hidden, not destroyed, when stopped. Init must run first
 * because it caches tfThis and goThis, and boss cards forward damage and death to
 * BossBattleManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleCard_Action : MonoBehaviour
{
	/// <summary>
	/// When true, Init leaves the pivot, rest pose and idle Animator unset, and turn start, damage
	/// and death take the boss paths.
	/// </summary>
	[SerializeField]	private GameObject goEffectPos = null;
	[SerializeField]	private GameObject goHit_Left = null;
	[SerializeField]	private GameObject goHit_Center = null;
	[SerializeField]	private GameObject goHit_Right = null;
	[SerializeField]	private bool isBoss = false;
	
	private BattleCard battleCard = null;

	private Transform tfTarget		= null;
	private Transform tfParent		= null;
	private GameObject goParent		= null;
	
	private Transform tfThis		= null;
	private GameObject goThis		= null;
	
	private Animator animIdle		= null;

	/// <summary>
	/// Rest pose of the parent pivot, captured in Init or SetBossBattle and put back by
	/// ResetTransform.
	/// </summary>
	private Vector3 v3OriginalPos	= Vector3.zero;
	private Quaternion qOriginalRotation	= Quaternion.identity;

	/// <summary>
	/// Single pending completion handler shared by every attack and return helper; each one
	/// overwrites it, so a callback that has not run yet is replaced by the next helper's.
	/// </summary>
	private System.Action mTweenCallback = null;
	
	/// <summary>
	/// Effect instances per id; a null entry gets a new instance on play and is removed on stop.
	/// </summary>
	private Dictionary<EffectID, EffectProperty> mEffectList = new Dictionary<EffectID, EffectProperty>();

	private Transform mHitLeftTrans		= null;
	private Transform mHitCenterTrans	= null;
	private Transform mHitRightTrans	= null;
	
	public Transform GetEffectPos	{ get { return goEffectPos.transform; } }
	public Transform SetTarget		{ set { tfTarget = value; } }
	public GameObject GetParentObj	{ get { return goParent; } }
	public Animator GetIdle			{ get { return animIdle; } }
	
	void Awake()
	{
		// The hit anchors are cached here, so all three hit objects have to be assigned in the
		// inspector.
		battleCard = GetComponent<BattleCard>();
		mHitLeftTrans = goHit_Left.transform;
		mHitCenterTrans = goHit_Center.transform;
		mHitRightTrans = goHit_Right.transform;
	}
	
	/// <summary>
	/// Prepares the card for a battle: caches this object, records the pivot's rest pose for
	/// non-boss cards, restarts the idle Animator and clears the target and every cached effect.
	/// </summary>
	public void Init()
	{
		tfThis = transform;
		goThis = gameObject;

		if (isBoss == false)
		{
			tfParent = tfThis.parent;
			if (tfParent != null)
			{
				v3OriginalPos = tfParent.localPosition;
				qOriginalRotation = tfParent.localRotation;
				goParent = tfParent.gameObject;
			}

			// The idle Animator is on the pivot's parent, the same transform whose rotation the
			// return tweens aim for.
			animIdle = tfParent.parent.GetComponent<Animator>();
			animIdle.speed = 1f;
		}

		tfTarget = null;
		// Loops over a copy of the keys because StopEffect can remove entries, and changing the
		// dictionary while enumerating it would throw.
		foreach (var key in new List<EffectID>(mEffectList.Keys))
			StopEffect(key);
	}

	/// <summary>
	/// Boss-battle form of the pivot setup in Init; it reads tfThis, so Init has to run first, and
	/// the idle animation stays frozen at speed 0 when HP is 0 or less.
	/// </summary>
	public void SetBossBattle()
	{
		tfParent = tfThis.parent;
		if (tfParent != null)
		{
			v3OriginalPos = tfParent.localPosition;
			qOriginalRotation = tfParent.localRotation;
			goParent = tfParent.gameObject;
		}

		animIdle = tfParent.parent.GetComponent<Animator>();
		animIdle.speed = (battleCard.HP <= 0) ? 0 : 1;
	}


	public void ResetTransform()
	{
		if (tfParent != null)
		{
			tfParent.localPosition = v3OriginalPos;
			tfParent.localRotation = qOriginalRotation;
		}
	}


	/// <summary>
	/// Picks which of this card's three hit anchors an attacker aims at, from the attacker's key
	/// and this card's Key. Example: key 0 against Key 5 gives the center anchor, against Key 6 or
	/// 8 the left one, and against any other Key the right one. A key outside 0 to 9 returns null.
	/// </summary>
	public Transform GetTargetTransform(int key)
	{
		// This local shadows the tfTarget field, so the lookup never changes the stored attack
		// target.
		Transform tfTarget = null;
		if (key == 0)
		{
			if (battleCard.Key == 5)
				tfTarget = mHitCenterTrans;

			else if (battleCard.Key == 6 || battleCard.Key == 8)
				tfTarget = mHitLeftTrans;

			else
				tfTarget = mHitRightTrans;
		}
		else if (key == 1)
		{
			if (battleCard.Key == 6)
				tfTarget = mHitCenterTrans;

			else if (battleCard.Key == 8)
				tfTarget = mHitLeftTrans;

			else
				tfTarget = mHitRightTrans;
		}
		else if (key == 2)
		{
			if (battleCard.Key == 7)
				tfTarget = mHitCenterTrans;

			else if (battleCard.Key == 9)
				tfTarget = mHitRightTrans;

			else
				tfTarget = mHitLeftTrans;
		}
		else if (key == 3)
		{
			if (battleCard.Key == 8)
				tfTarget = mHitCenterTrans;

			else
				tfTarget = mHitRightTrans;
		}
		else if (key == 4)
		{
			if (battleCard.Key == 9)
				tfTarget = mHitCenterTrans;

			else
				tfTarget = mHitLeftTrans;
		}
		else if (key == 5)
		{
			if (battleCard.Key == 0)
				tfTarget = mHitCenterTrans;

			else if (battleCard.Key == 2 || battleCard.Key == 4)
				tfTarget = mHitLeftTrans;

			else
				tfTarget = mHitRightTrans;
		}
		else if (key == 6)
		{
			if (battleCard.Key == 1)
				tfTarget = mHitCenterTrans;

			else if (battleCard.Key == 3)
				tfTarget = mHitRightTrans;

			else
				tfTarget = mHitLeftTrans;
		}
		else if (key == 7)
		{
			if (battleCard.Key == 2)
				tfTarget = mHitCenterTrans;

			else if (battleCard.Key == 4)
				tfTarget = mHitLeftTrans;

			else
				tfTarget = mHitRightTrans;
		}
		else if (key == 8)
		{
			if (battleCard.Key == 3)
				tfTarget = mHitCenterTrans;

			else
				tfTarget = mHitLeftTrans;
		}
		else if (key == 9)
		{
			if (battleCard.Key == 4)
				tfTarget = mHitCenterTrans;

			else
				tfTarget = mHitRightTrans;
		}

		// With the UI inverted, left and right swap; center and null stay as they are.
		if (MonoSingleton<UIManager>.Instance.IsInvert)
		{
			if(tfTarget == mHitLeftTrans)
				tfTarget = mHitRightTrans;
			else if(tfTarget == mHitRightTrans)
				tfTarget = mHitLeftTrans;
		}

		return tfTarget;
	}
	
	#region Battle Step
	
	/// <summary>
	/// Maps a battle step to its tween; any other BattleTweenType does nothing.
	/// </summary>
	public void Tween(BattleTweenType type)
	{
		switch (type)
		{
		case BattleTweenType.eStartMove:		Tween_StartMove();		break;
			
		case BattleTweenType.eTurnOn:			Tween_TurnOn();			break;
		case BattleTweenType.eTurnOff:			Tween_TurnOff();		break;
			
		case BattleTweenType.eDamaged:			Tween_Damaged();		break;
			
		case BattleTweenType.eDie:				Tween_Die();			break;
		}
	}

	/// <summary>
	/// Plays the appearance effect, moves the pivot to its parent's position and, after 0.3 s,
	/// turns it to its parent's rotation.
	/// </summary>
	void Tween_StartMove()
	{		
		PlayEffect(EffectID.eff_appearance);
		
		Hashtable tweenMove = new Hashtable();
		tweenMove.Add("position", tfParent.parent);
		
		Hashtable tweenRot = new Hashtable();
		tweenRot.Add("rotation", tfParent.parent);
		tweenRot.Add("speed", 90.0f);
		tweenRot.Add("delay", 0.3f);
		
		iTween.MoveTo(goParent, tweenMove);
		iTween.RotateTo(goParent, tweenRot);
	}

	void Tween_TurnOn()
	{
		if(isBoss)
		{
			// Boss cards skip the HUD lock and turn effect and go straight to counter attack or
			// automatic attack selection.
			if (MonoSingleton<BattleManager>.Instance.IsCountProcess || MonoSingleton<BattleManager>.Instance.IsShadowTread)
				MonoSingleton<BattleManager>.Instance.Select_CountAttack(battleCard);
			else
			{
				battleCard.StartTurnProcess();
				MonoSingleton<BattleManager>.Instance.Select_AttackType_Auto(battleCard);
			}

		}
		else
		{
			// 턴 시작
			battleCard.HudItem.IsLock = true;

			// The turn-on effect stays until BattleEnd_Action stops it.
			PlayEffect(EffectID.eff_turn_on);
			
			
			// 반격 카운트
			if (MonoSingleton<BattleManager>.Instance.IsCountProcess || MonoSingleton<BattleManager>.Instance.IsShadowTread)
			{
				MonoSingleton<BattleManager>.Instance.Select_CountAttack(battleCard);
			}
			else
			{
				// 턴 시작 프로세스
				battleCard.StartTurnProcess();

				// 공격쳐야 하는 타겟이 있다면.
				if (battleCard.LockInTarget != null)
				{
					// @Sub 숨어있거나 : 조종당하는 카드는 원래 공격하려던 대상지정을 해제합니다. 어차피 대상에게 공격 못함.
					if (battleCard.LockInTarget.HasSubEffect(SubSkillType.eHide) ||
						battleCard.HasSubEffect(SubSkillType.eTaunt, SubSkillType.eMuddle))
					{
						// Target, skill and HUD marker are cleared together so the card falls
						// through to normal selection below.
						battleCard.LockInTarget = null;
						battleCard.LockInSkill = null;
						battleCard.HudItem.LockInfTarget(false);
					}
					else
					{
						MonoSingleton<BattleManager>.Instance.Select_LockInTarget(battleCard);
						// Returning here skips the auto or manual selection, since the locked-in
						// attack is already chosen.
						return;
					}
				}
				
				// Auto battle, enemy cards and cards under taunt or muddle choose by themselves;
				// otherwise the card is raised and waits for the player.
				if (OptionConfig.IsBattleAuto || battleCard.IsEnemy || battleCard.HasSubEffect(SubSkillType.eTaunt, SubSkillType.eMuddle))
				{
					MonoSingleton<BattleManager>.Instance.Select_AttackType_Auto(battleCard);
				}
				else
				{
					// 위로 띄워준다
					Hashtable moveTween = new Hashtable();
					// Moves the pivot to local (0, 1, 0); Tween_TurnOff brings it back to local
					// zero.
					moveTween.Add("position", (Vector3.up * 1.0f));
					moveTween.Add("islocal", true);
					
					iTween.MoveTo(goParent, moveTween);
				}
			}
		}
	}

	/// <summary>
	/// Returns this object and the pivot to local zero and the pivot's rotation to its parent's;
	/// when the rotation finishes, iTween sends BattleEnd_Action to this object.
	/// </summary>
	void Tween_TurnOff()
	{
		Hashtable tweenMoveThis = new Hashtable();
		tweenMoveThis.Add("position", Vector3.zero);
		tweenMoveThis.Add("speed", 10.0f);
		tweenMoveThis.Add("islocal", true);
		
		Hashtable tweenMoveParent = new Hashtable();
		tweenMoveParent.Add("position", Vector3.zero);
		tweenMoveParent.Add("speed", 10.0f);
		tweenMoveParent.Add("islocal", true);
		
		Hashtable tweenRot = new Hashtable();
		tweenRot.Add("rotation", tfParent.parent);
		tweenRot.Add("speed", 90.0f);
		tweenRot.Add("oncompletetarget", goThis);
		tweenRot.Add("oncomplete", "BattleEnd_Action");
		
		iTween.MoveTo(goThis, tweenMoveThis);
		iTween.MoveTo(goParent, tweenMoveParent);
		iTween.RotateTo(goParent, tweenRot);
	}
	
	/// <summary>
	/// Reached by name as an iTween oncomplete message, so renaming it breaks turn end; it unlocks
	/// the HUD, stops the turn effect and ends the turn.
	/// </summary>
	void BattleEnd_Action()
	{
		// 턴 종료
		animIdle.speed = 1f;
		battleCard.HudItem.IsLock = false;

		StopEffect(EffectID.eff_turn_on);
		battleCard.EndTurnProcess();
	}

	#endregion
	#region Battle Attack

	/// <summary>
	/// Common end point of attack and return tweens; runs whichever callback the last helper
	/// stored.
	/// </summary>
	void TweenAttackEnd()
	{
		if (mTweenCallback != null)
			mTweenCallback();
	}

	/// <summary>
	/// Plays a ready sound for the card's army type and turns the pivot to face tfTarget, which has
	/// to be set through SetTarget before.
	/// </summary>
	public void Tween_Look_Target()
	{
		// sound
		ArmyType armyType = (ArmyType)battleCard.GetUserCardInfo.GetCardInfo.army_index;
		if (armyType == ArmyType.Horse)
		{
			MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_battle_ready_cavalry);
		}
		if (armyType == ArmyType.Archer)
		{
			MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_battle_ready_archer);
		}
		else if (armyType == ArmyType.Cannon)
		{
			MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_battle_ready_artillery);
		}

		Hashtable tweenRot = new Hashtable();
		tweenRot.Add("looktarget", tfTarget);
		tweenRot.Add("speed", 90.0f);
		iTween.LookTo(goParent, tweenRot);
	}

	/// <summary>
	/// Jolts this object forward by power and back again over time seconds.
	/// </summary>
	public void Tween_Punch(float power, float time = 1.5f)
	{
		Hashtable punchTween = new Hashtable();
		punchTween.Add("amount", (Vector3.forward * power));
		punchTween.Add("time", time);
		iTween.PunchPosition(goThis, punchTween);
	}

	/// <summary>
	/// Moves this object to a local position with expo easing; a non-empty callback is sent by name
	/// to this GameObject on completion, so it must match a method there.
	/// </summary>
	public void Tween_Move(Vector3 v3Pos, float speed, float delay, string callback)
	{
		Hashtable moveTween = new Hashtable();
		moveTween.Add("position", v3Pos);
		moveTween.Add("speed", speed);
		moveTween.Add("easetype", iTween.EaseType.easeInOutExpo);
		moveTween.Add("islocal", true);

		if (delay > 0.0f)
			moveTween.Add("delay", delay);

		if (!string.IsNullOrEmpty(callback))
		{
			moveTween.Add("oncompletetarget", goThis);
			moveTween.Add("oncomplete", callback);
		}
		
		iTween.MoveTo(goThis, moveTween);
	}

	/// <summary>
	/// Speed wins over time; with neither positive, neither key is added to the tween.
	/// </summary>
	public void Tween_Rotate(Vector3 v3Rot, float speed, float time, float delay, string callback)
	{
		Hashtable tweenRot = new Hashtable();
		tweenRot.Add("rotation", v3Rot);
		tweenRot.Add("islocal", true);

		if (speed > 0.0f)
			tweenRot.Add("speed", speed);
		else if (time > 0.0f)
			tweenRot.Add("time", time);

		if (delay > 0.0f)
			tweenRot.Add("delay", delay);

		if(!string.IsNullOrEmpty(callback))
		{
			tweenRot.Add("oncompletetarget", goThis);
			tweenRot.Add("oncomplete", callback);
		}

		iTween.RotateTo(goThis, tweenRot);
	}

	/// <summary>
	/// Stores the callback and sends this object and the pivot home; the pivot's rotation finishing
	/// calls TweenAttackEnd.
	/// </summary>
	public void Tween_Return(System.Action callback)
	{
		mTweenCallback = callback;

		Hashtable tweenMoveThis = new Hashtable();
		tweenMoveThis.Add("position", Vector3.zero);
		tweenMoveThis.Add("speed", 10.0f);
		tweenMoveThis.Add("islocal", true);

		Hashtable tweenMoveParent = new Hashtable();
		tweenMoveParent.Add("position", Vector3.zero);
		tweenMoveParent.Add("speed", 10.0f);
		tweenMoveParent.Add("islocal", true);

		Hashtable tweenRot = new Hashtable();
		tweenRot.Add("rotation", tfParent.parent);
		tweenRot.Add("speed", 90.0f);
		tweenRot.Add("oncompletetarget", goThis);
		tweenRot.Add("oncomplete", "TweenAttackEnd");

		iTween.MoveTo(goThis, tweenMoveThis);
		iTween.MoveTo(goParent, tweenMoveParent);
		iTween.RotateTo(goParent, tweenRot);
	}

	/// <summary>
	/// Infantry attack: advances along local z by the distance to the target less one unit, then
	/// Foot_Move_End waits, punches and runs the callback. Example: a target 4.5 units away gives a
	/// 3.5 unit advance.
	/// </summary>
	public void Tween_Attack_Foot(System.Action callback)
	{
		mTweenCallback = callback;
		MonoSingleton<SoundManager>.Instance.PlaySound( SoundID.eff_battle_ready_infantry );
		
		float moveDist = Vector3.Distance(tfTarget.position, tfThis.position) - 1.0f;
		Vector3 localPos = tfThis.localPosition;
		localPos.z += moveDist;

		Tween_Move(localPos, 10.0f, 0.0f, "Foot_Move_End");
	}

	void Foot_Move_End()
	{
		StartCoroutine(Foot_Attack_Delay());
	}

	/// <summary>
	/// The callback fires 0.1 s after the punch starts, while the 1 s punch is still playing.
	/// </summary>
	IEnumerator Foot_Attack_Delay()
	{
		yield return new WaitForSeconds(0.3f);

		Tween_Punch(1f, 1f);

		yield return new WaitForSeconds(0.1f);
		TweenAttackEnd();
	}

	/// <summary>
	/// Scales the local position toward zero; with the default 0.5 a card at z 3.5 backs off to z
	/// 1.75, then the callback runs.
	/// </summary>
	public void Foot_ReAction_Back(System.Action callback, float dis = 0.5f)
	{
		mTweenCallback = callback;
		Vector3 localPos = tfThis.localPosition * dis;
		Tween_Move(localPos, 10.0f, 0.0f, "TweenAttackEnd");
	}

	/// <summary>
	/// Cavalry attack: tilts 30 degrees about x over 0.3 s while moving to local (0, 0, -0.5); the
	/// tilt finishing starts Horse_Move_End.
	/// </summary>
	public void Tween_Attack_Horse(System.Action callback)
	{
		mTweenCallback = callback;
		Tween_Rotate(Vector3.right * 30.0f, 0.0f, 0.3f, 0.0f, "Horse_Move_End");
		Tween_Move(Vector3.back * 0.5f, 10.0f, 0f, string.Empty);
	}

	/// <summary>
	/// Charges after 0.3 s by the distance to the target less one unit, levelling the tilt at the
	/// same time; the move's completion runs TweenAttackEnd.
	/// </summary>
	void Horse_Move_End()
	{
		float moveDist = Vector3.Distance(tfTarget.position, tfThis.position) - 1.0f;
		Vector3 localPos = tfThis.localPosition;
		localPos.z += moveDist;

		Tween_Move(localPos, 10.0f, 0.3f, "TweenAttackEnd");
		Tween_Rotate(Vector3.zero, 60.0f, 0.0f, 0.3f, string.Empty);
	}

	/// <summary>
	/// Cavalry reaction: tilts, moves to half the current local position, then reuses
	/// Horse_Move_End to charge, which ends in the stored callback.
	/// </summary>
	public void Horse_ReAction(System.Action callback)
	{
		mTweenCallback = callback;
		MonoSingleton<SoundManager>.Instance.PlaySound( SoundID.eff_battle_ready_cavalry );
		Tween_Rotate(Vector3.right * 30.0f, 0.0f, 0.3f, 0.0f, string.Empty);

		Vector3 localPos = tfThis.localPosition * 0.5f;
		Tween_Move(localPos, 10.0f, 0f, "Horse_Move_End");
	}

	#endregion
	#region Battle Pre

	/// <summary>
	/// Boss cards pass the Key of the card whose turn it is to the boss card's Hit; other cards
	/// shake for 0.2 s and then snap back in Damaged_End.
	/// </summary>
	void Tween_Damaged()
	{
		if(isBoss)
		{
			int bossDefensePoint = MonoSingleton<BattleManager>.Instance.GetCurrTurn.Key;
			MonoSingleton<BossBattleManager>.Instance.GetBossCard.Hit(bossDefensePoint);
		}
		else
		{
			Hashtable tween = new Hashtable();
			tween.Add("amount", new Vector3(0.5f, 0, 0.5f));
			tween.Add("space", Space.Self);
			tween.Add("time", 0.2f);
			tween.Add("oncompletetarget", goThis);
			tween.Add("oncomplete", "Damaged_End");
			iTween.ShakePosition(goThis, tween);
		}
	}

	/// <summary>
	/// Puts this object back on its pivot's origin once the shake ends.
	/// </summary>
	void Damaged_End()
	{
		tfThis.localPosition = Vector3.zero;
	}

	/// <summary>
	/// A boss's death is played by the boss card; other cards shake the pivot for one second.
	/// </summary>
	void Tween_Die()
	{
		if(isBoss)
		{
			MonoSingleton<BossBattleManager>.Instance.GetBossCard.Die();
		}
		else
		{
			Hashtable tween = new Hashtable();
			tween.Add("amount", Vector3.one * 0.1f);
			tween.Add("time", 1f);
			iTween.ShakePosition(goParent, tween);
		}
	}

	/// <summary>
	/// After the wait, non-boss cards play the death sound, freeze the idle animation, switch to
	/// the death look and are deactivated; both paths then mark the card dead and report it to
	/// BattleManager.
	/// </summary>
	public IEnumerator Die_End()
	{
		if(isBoss)
		{
			yield return new WaitForSeconds(3.5f);
		}
		else
		{
			yield return new WaitForSeconds(1f);
			MonoSingleton<SoundManager>.Instance.PlaySound( SoundID.eff_battle_death_card );
			animIdle.speed = 0f;
			battleCard.GetRender.Set_Death();

			NGUITools.SetActive(battleCard.gameObject, false);
		}

		battleCard.Death();
		
		MonoSingleton<BattleManager>.Instance.Death_Card(battleCard);
	}
	
	#endregion
	#region Effect
	
	/// <summary>
	/// Uses the cached instance, makes a new one when the cached entry is null, or makes and caches
	/// one for a new id; an instance without EffectProperty is dropped from the cache. A positive
	/// life_time in the table hides the effect after that many seconds.
	/// </summary>
	public void PlayEffect(EffectID id)
	{
		if (id == EffectID.eNone)
			return;
		
		EffectProperty effect;
		
		if (mEffectList.TryGetValue(id, out effect))
		{
			// 현재 effect가 없다면 세팅해 줍니다.
			if (effect == null)
			{
				GameObject goEffect = MonoSingleton<EffectManager>.Instance.GetEffect(id, goEffectPos.transform, false);
				effect = goEffect.GetComponent<EffectProperty>();
			}
		}
		else
		{
			GameObject goEffect = MonoSingleton<EffectManager>.Instance.GetEffect(id, goEffectPos.transform, false);
			effect = goEffect.GetComponent<EffectProperty>();
			
			mEffectList.Add(id, effect);
		}
		
		// 예외처리..
		if (effect == null)
		{
			mEffectList.Remove(id);
			return;
		}
		
		effect.Play();
		
		// 시간값 정상입력이 되어있는 경우.
		EffectInfo info = EffectTable.GetEffectInfo(id);
		if (info != null && info.life_time > 0.0f)
			effect.Hide(info.life_time);
	}

	/// <summary>
	/// Hides a cached effect at once; a null entry is removed and an unknown id is ignored.
	/// </summary>
	public void StopEffect(EffectID id)
	{
		EffectProperty effect;
		if (mEffectList.TryGetValue(id, out effect))
		{
			if (effect == null)
			{
				mEffectList.Remove(id);
			}
			else
			{
				effect.Hide(0.0f);
			}
		}
	}

	/// <summary>
	/// Stops every cached effect except exceptionID, looping over a copy of the keys because
	/// StopEffect can remove entries.
	/// </summary>
	public void StopAllEffect(EffectID exceptionID)
	{
		foreach (var key in new List<EffectID>(mEffectList.Keys))
		{
			if (key == exceptionID)
				continue;
			
			StopEffect(key);
		}
	}

	#endregion
}
