/*
 * Skill routines for the battle skill manager, each run against shared state that is set up before
 * it is called: the caster mCurrUnit, the target list mTargets, mSkillInfo with mSkillLevel, and
 * the effect player mEffect. A routine plays the caster's tween and asks BattleManager to resolve
 * attacks, heals and sub-effects. It then plays hit effects whose callbacks advance mCurrCount
 * toward mTotalCount. When the count is reached, the routine either calls SkillEnd itself or
 * passes the hit to SkillHitEnd or SkillCannonHitEnd. Multi-volley skills run as coroutines that
 * set mActionCount and mTotalCount first and then pause between volleys.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class SkillManager : MonoSingleton<SkillManager> {
	/// <summary>
	/// Applies sub-effect 0 to every target, and then sub-effect 1 to the caster once the last hit
	/// effect reports back. The caster part runs only from the final callback, so it always follows
	/// every target hit, however many targets there are.
	/// </summary>
	private void NOJISIM_1() {
		MonoSingleton<BattleManager>.Instance.Buff (mCurrUnit, mSkillInfo);

		for (int i = 0; i < mTargets.Count; i++) {
			BattleCard target = mTargets [i];
			MonoSingleton<BattleManager>.Instance.CheckSubSkill (0, mSkillInfo, mSkillLevel, mCurrUnit, target, false, false);
			// Each callback counts one finished hit. Only the callback that brings mCurrCount up
			// to mTotalCount applies the caster buff and ends the skill.
			mEffect.PlayHit (0, target, () => {
				mCurrCount++;
				if (mCurrCount >= mTotalCount) {
					MonoSingleton<BattleManager>.Instance.CheckSubSkill (1, mSkillInfo, mSkillLevel, mCurrUnit, mCurrUnit, false, false);
					MonoSingleton<EffectManager>.Instance.GetSkillEffect ("hit_skill_atkup", "hit", mCurrUnit.GetAction.GetEffectPos);
					SkillEnd ();
				}
			});
		}
	}
	private void JUMU_1() {
		// Damage is dealt only when the foot tween reaches its callback, so nothing resolves
		// before the attack animation.
		mCurrUnit.GetAction.Tween_Attack_Foot (() => {
			PlayShoot (ArmyType.None);
			for (int i = 0; i < mTargets.Count; i++) {
				BattleCard target = mTargets [i];
				MonoSingleton<BattleManager>.Instance.Attack (mCurrUnit, target, mSkillInfo, mSkillLevel);
				mEffect.PlayHit (0, target, () => {
					mCurrCount++;
					if (mCurrCount >= mTotalCount) {
						// Sub-effect 0 goes to the caster, not the targets, and only after every
						// target's hit effect has finished.
						MonoSingleton<BattleManager>.Instance.CheckSubSkill (0, mSkillInfo, mSkillLevel, mCurrUnit, mCurrUnit, false, false);
						MonoSingleton<EffectManager>.Instance.GetSkillEffect ("hit_skill_atkspdup", "hit", mCurrUnit.GetAction.GetEffectPos);
						SkillEnd ();
					}
				});
			}
		});
	}
	private void JUMU_2() {
		mCurrUnit.GetAction.Tween_Attack_Foot (() => {
			PlayShoot (ArmyType.None);
			for (int i = 0; i < mTargets.Count; i++) {
				BattleCard target = mTargets [i];
				// Each target independently draws one of the four debuff types. Random.Range with
				// int arguments excludes its upper bound, so dIndex runs from 0 to 3.
				SubSkillType[] dibuffList = { SubSkillType.eAtk, SubSkillType.eDef, SubSkillType.eSilence, SubSkillType.eSturn };
				int dIndex = Random.Range (0, dibuffList.Length);
				MonoSingleton<BattleManager>.Instance.Attack (mCurrUnit, target, mSkillInfo, mSkillLevel);
				int rate = mSkillInfo.GetSubRate (0, mSkillLevel);
				// The debuff is applied only when IsActiveHitSubSkill returns the value that casts
				// to 0, using sub rate 0 at the current level. A null table lookup skips it
				// without error.
				if ((int)MonoSingleton<BattleManager>.Instance.IsActiveHitSubSkill (true, rate, (int)dibuffList [dIndex], mCurrUnit, target) == 0) {
					SkillSubInfo subInfo = SkillSubTable.GetSkillSubInfo (dibuffList [dIndex], SkillSubInfo.BuffType.DEBUFF);
					if (subInfo != null) {
						int value = mSkillInfo.GetSubValue (0, mSkillLevel);
						target.SubSkillProcess (mCurrUnit.Key, subInfo, mSkillInfo.subEffectInfo [0].duration, value);
					}
				}
				// The drawn index is also passed as the hit effect slot, so the effect played
				// follows the debuff type that was rolled.
				mEffect.PlayHit (dIndex, target, SkillHitEnd);
			}
		});
	}
	private void SAKCHO_1() {
		PlayShoot (ArmyType.None);
		mCurrUnit.GetAction.Tween_Punch (0.5f, 0.5f);
		// The bullet callback supplies the shot index and the card it landed on, which are then
		// used for the damage and the matching hit effect.
		mEffect.PlayBullet (0, mTargets [0], (int shot, BattleCard target) => {
			MonoSingleton<BattleManager>.Instance.Attack (mCurrUnit, target, mSkillInfo, mSkillLevel);
			mEffect.PlayHit (shot, target, () => {
				mCurrCount++;
				if (mCurrCount >= mTotalCount) {
					// On a critical, one card on the caster's side is picked at random from
					// GetCardList and receives sub-effect 0. The caster itself is a candidate if
					// it is in that list.
					if (mCurrUnit.IsCritical) {
						List<BattleCard> mAllyList = new List<BattleCard> ();
						foreach (BattleCard card in MonoSingleton<BattleManager>.Instance.GetCardList.Values) {
							if (mCurrUnit.IsEnemy == card.IsEnemy) {
								mAllyList.Add (card);
							}
						}
						int rIndex = Random.Range (0, mAllyList.Count);
						BattleCard aCard = mAllyList [rIndex];
						MonoSingleton<BattleManager>.Instance.CheckSubSkill (0, mSkillInfo, mSkillLevel, mCurrUnit, aCard, false, false);
						MonoSingleton<EffectManager>.Instance.GetSkillEffect ("hit_skill_criup", "hit", aCard.GetAction.GetEffectPos);
					}
					SkillEnd ();
				}
			});
		});
	}
	private void YEONCHEONG_2() {
		mSubEffectOn.Clear ();
		StartCoroutine (YEONCHEONG_2_CR ());
	}
	private IEnumerator YEONCHEONG_2_CR() {
		// Two volleys at all targets. With 3 targets, mTotalCount is 2 * 3 = 6 hit callbacks
		// before the skill can end.
		mActionCount = 2;
		mTotalCount = mActionCount * mTargets.Count;
		for (int j = 0; j < mActionCount; j++) {
			PlayShoot (ArmyType.None);
			mCurrUnit.GetAction.Tween_Punch (1f, 0.1f);
			for (int i = 0; i < mTargets.Count; i++) {
				// The volley index j is the bullet slot and comes back as shot, which selects the
				// hit effect for that volley.
				mEffect.PlayBullet (j, mTargets [i], (int shot, BattleCard target) => {
					int addRate = 0;
					mShadowAttackList.TryGetValue (shot, out addRate);
					// The critical result from Attack decides how SubSkillProcess_One applies
					// sub-effect 0 to the same target.
					bool isCritical = MonoSingleton<BattleManager>.Instance.Attack (mCurrUnit, target, mSkillInfo, mSkillLevel, 0, BattleManager.ADD_IMMEDIATELY_EFFECT);
					SubSkillProcess_One (0, target, isCritical);
					mEffect.PlayHit (shot, target, SkillHitEnd);
				});
			}
			// Waits half a second between volleys. The coroutine does not end the skill itself;
			// the hit callbacks do.
			yield return new WaitForSeconds (0.5f);
		}
	}
	private void GWANGGAETO_2() {
		mSubEffectOn.Clear ();
		// The coroutine starts only when the horse attack tween calls back.
		mCurrUnit.GetAction.Tween_Attack_Horse (() => {
			StartCoroutine (GWANGGAETO_2_CR ());
		});
	}
	private IEnumerator GWANGGAETO_2_CR() {
		mActionCount = 2;
		mTotalCount = mActionCount * mTargets.Count;
		// Collects targets for which sub-effect 0 triggered. It is filled across both passes, so a
		// target that triggers twice is listed twice and takes the follow-up attacks twice.
		List<BattleCard> activeTarget = new List<BattleCard> ();
		for (int j = 0; j < mActionCount; j++) {
			PlayShoot (ArmyType.None);
			// The first pass relies on the horse tween that has already played, so only later
			// passes add a punch tween.
			if (j > 0) {
				mCurrUnit.GetAction.Tween_Punch (1f, 0.45f);
			}
			for (int i = 0; i < mTargets.Count; i++) {
				BattleCard target = mTargets [i];
				bool isCritical = MonoSingleton<BattleManager>.Instance.Attack (mCurrUnit, target, mSkillInfo, mSkillLevel);
				if (SubSkillProcess_One (0, target, isCritical)) {
					activeTarget.Add (target);
				}
				mEffect.PlayHit (j, target, () => {
					mCurrCount++;

					// The follow-up stage is started from the callback that completes the
					// first-stage count.
					if(mCurrCount >= mTotalCount){
						StartCoroutine(GWANGGAETO_2_PLUS_ATK_CR(activeTarget));
					}
				});
			}
			yield return new WaitForSeconds (0.5f);
		}
	}
	private IEnumerator GWANGGAETO_2_PLUS_ATK_CR(List<BattleCard> activeTarget) {
		if (activeTarget.Count > 0) {
			// The follow-up waits 2.5 seconds, then resets mCurrCount and sets a new mTotalCount
			// so the follow-up hits are counted from zero. With 2 listed targets, that total is 2
			// * 2 = 4.
			yield return new WaitForSeconds(2.5f);

			mCurrUnit.HudItem.ShowSkillName (mSkillInfo, MessageManager.GetMessage (MessageID.eSkillName_Gwanggeto_Add));
			mCurrCount = 0;
			mActionCount = 2;
			mTotalCount = mActionCount * activeTarget.Count;

			for (int j = 0; j < mActionCount; j++) {
				PlayShoot (ArmyType.None);
				if (j > 0) {
					mCurrUnit.GetAction.Tween_Punch (1f, 0.45f);
				}
				for (int i = 0; i < activeTarget.Count; i++) {
					BattleCard target = activeTarget [i];
					MonoSingleton<BattleManager>.Instance.Attack (mCurrUnit, target, mSkillInfo, mSkillLevel);
					// Follow-up hits use effect slots 2 and 3, separate from slots 0 and 1 used by
					// the first stage.
					mEffect.PlayHit (j+2, target, SkillHitEnd);
				}
				yield return new WaitForSeconds (0.5f);
			}
		} else {
			// With no triggered targets there is no follow-up, and the skill ends straight away.
			SkillEnd ();
		}
	}
	private void SEONDUK_1() {
		StartCoroutine (ContinueFireCannon_CR (5, 0.7f));
	}
	private void HAEMOSU_2() {
		StartCoroutine (ContinueFireBow_Random_CR (6, false)); 
	}
	private void YOOHWA_1() {
		mSubEffectOn.Clear ();
		StartCoroutine (ContinueFireBow_CR (2, true));
	}
	private void PYEONGKANG_2() {
		// Sub-effect 0 goes to the first target only. Sub-effect 1 and its effect are applied to
		// every card on the caster's side, including the caster when it is in GetCardList.
		MonoSingleton<BattleManager>.Instance.Buff (mCurrUnit, mSkillInfo);
		BattleCard target = mTargets [0];
		MonoSingleton<BattleManager>.Instance.CheckSubSkill (0, mSkillInfo, mSkillLevel, mCurrUnit, target);
		foreach (BattleCard card in MonoSingleton<BattleManager>.Instance.GetCardList.Values) {
			if (card.IsEnemy != mCurrUnit.IsEnemy) {
				continue;
			}
			MonoSingleton<BattleManager>.Instance.CheckSubSkill (1, mSkillInfo, mSkillLevel, mCurrUnit, card);
			MonoSingleton<EffectManager>.Instance.GetSkillEffect ("hit_skill_cc_immune", "hit", card.GetAction.GetEffectPos);
		}
		mEffect.PlayHit (0, target, SkillHitEnd);
	}
	private void NAKRANG_2() {
		PlayShoot (ArmyType.None);
		mCurrUnit.GetAction.Tween_Punch (0.5f, 0.5f);
		// Attack and the caster's own sub-effect 0 both resolve on impact. The hit then ends
		// through SkillCannonHitEnd.
		mEffect.PlayBullet (0, mTargets [0], (shot, target) => {
			MonoSingleton<BattleManager>.Instance.Attack (mCurrUnit, target, mSkillInfo, mSkillLevel);
			MonoSingleton<BattleManager>.Instance.CheckSubSkill (0, mSkillInfo, mSkillLevel, mCurrUnit, mCurrUnit);
			mEffect.PlayHit (shot, target, SkillCannonHitEnd);
		});
	}
	private void YEONGAESOMUN_1() {
		mSubEffectOn.Clear ();
		// Three volleys. A target already carrying eSturn is not given sub-effect 0 again;
		// instead, on a critical, its existing debuff is extended.
		StartCoroutine (YEONGAESOMUN_MULTY_FIRE_CR (3, (shot, t) => { 
			bool isCritical = MonoSingleton<BattleManager>.Instance.Attack (mCurrUnit, t, mSkillInfo, mSkillLevel);
			if (!t.HasBuff (false, SubSkillType.eSturn)) {
				SubSkillProcess_One (0, t, isCritical);
			} else {
				if (isCritical) {
					SubSkillData mBuffData = t.GetSkillBuffData (false, SubSkillType.eSturn);
					// The extension tops the remaining turns up to the duration of sub-effect 1.
					// With duration 3 and 1 turn left, incValue is 2; with 3 or more turns left,
					// nothing changes.
					int incValue = mSkillInfo.subEffectInfo [1].duration - mBuffData.remainTurn;
					if (incValue > 0) {
						MonoSingleton<BattleManager>.Instance.IncreaseBuffTime (t, SkillSubInfo.BuffType.DEBUFF, 51, incValue);
					}
				}
			}
			mEffect.PlayHit (shot, t, SkillHitEnd); 
		}));
	}
	private void YEONGAESOMUN_2() {
		StartCoroutine (YEONGAESOMUN_MULTY_FIRE_CR (3, (shot, t) => {
			// Sub-effect 0 links to another table entry, whose sub_type is added to the caster
			// just before Attack. This puts it in place when that attack resolves.
			SkillSubInfo addSubInfo = SkillSubTable.GetSkillSubInfo(mSkillInfo.subEffectInfo[0].link_index);
			int rate = mSkillInfo.GetSubRate(0, mSkillLevel);
			int value = mSkillInfo.GetSubValue(0, mSkillLevel);
			if(t.HasBuff(false, SubSkillType.eSturn)){
				// Targets carrying eSturn raise the chance by sub value 1; for example, rate 30
				// plus 20 gives 50.
				rate += mSkillInfo.GetSubValue(1, mSkillLevel);
			}
			mCurrUnit.AddImmediatelySubData((SubSkillType)addSubInfo.sub_type, value, rate);
			MonoSingleton<BattleManager>.Instance.Attack (mCurrUnit, t, mSkillInfo, mSkillLevel);
			mEffect.PlayHit (shot, t, SkillHitEnd);
		}));
	}
	private IEnumerator YEONGAESOMUN_MULTY_FIRE_CR(int count, System.Action<int, BattleCard> callback) {
		// With a single target, the look-turn and inter-shot waits are dropped and the volley gap
		// is halved from 0.5 to 0.25 seconds.
		bool isSingle = mTargets.Count == 1;

		mActionCount = count;
		mTotalCount = mActionCount * mTargets.Count;
		bool isSortUp = true;
		for (int k = 0; k < mActionCount; k++) {
			// Targets are re-sorted by Order each volley, alternating between ascending and
			// descending order. With orders 1, 2, 3 the shots go 1, 2, 3, then 3, 2, 1, then 1, 2,
			// 3.
			mTargets.Sort (delegate(BattleCard x, BattleCard y) {
				return isSortUp ? x.Order.CompareTo (y.Order) : y.Order.CompareTo (x.Order);
			});
			isSortUp = !isSortUp;
			for (int i = 0; i < mTargets.Count; i++) {
				BattleCard target = mTargets [i];
				// Bosses and lone targets are not turned toward. Otherwise the caster's parent
				// object turns toward the target over 0.1 seconds before firing.
				if (!target.IsBoss && !isSingle) {
					Hashtable look = new Hashtable();
					look.Add("looktarget", target.transform);
					look.Add("time", 0.1f);
					iTween.LookTo(mCurrUnit.GetAction.GetParentObj, look);
					yield return new WaitForSeconds(0.1f);
				}

				PlayShoot (ArmyType.None);
				mCurrUnit.GetAction.Tween_Punch (1f, 0.1f);
				
				// The caller's callback resolves damage when each bullet arrives, so impact timing
				// follows the bullet rather than this loop.
				mEffect.PlayBullet (k, target, callback);
				//과녁이 하나일 경우 딜레이를 주지 않는다
				if(!isSingle){
					yield return new WaitForSeconds(0.1f);
				}
			}
			//과녁이 하나일 경우 딜레이 시간을 줄여준다.
			if(!isSingle){
				yield return new WaitForSeconds (0.5f);
			}else{
				yield return new WaitForSeconds (0.25f);
			}
		}
	}
	private void YISUNSIN_1() {
		//이순신 공격력증가
		MonoSingleton<BattleManager>.Instance.CheckSubSkill (0, mSkillInfo, mSkillLevel, mCurrUnit, mCurrUnit, false, false);
		MonoSingleton<EffectManager>.Instance.GetSkillEffect ("hit_skill_atkup", "hit", mCurrUnit.GetAction.GetEffectPos);
		// The attack sequence starts one second later through the coroutine, after the self-buff
		// and its effect have been applied.
		StartCoroutine (YISUNSIN_1_CR ());
	}
	private IEnumerator YISUNSIN_1_CR() {
		yield return new WaitForSeconds (1f);

		mSubEffectOn.Clear ();
		mCurrUnit.GetAction.Tween_Attack_Foot (() => {
			StartCoroutine (YISUNSIN_1_HIT_CR ());
		});
	}

	private IEnumerator YISUNSIN_1_HIT_CR() {
		// Three passes over all targets, with sub-effect 1 tried on each hit. With 2 targets, that
		// is 3 * 2 = 6 hits.
		mActionCount = 3;
		mTotalCount = mActionCount * mTargets.Count;

		for (int j = 0; j < mActionCount; j++) {
			PlayShoot (ArmyType.None);
			if(j > 0){
				mCurrUnit.GetAction.Tween_Punch (1f, 0.45f);
			}
			for (int i = 0; i < mTargets.Count; i++) {
				BattleCard target = mTargets [i];
				bool isCritical = MonoSingleton<BattleManager>.Instance.Attack (mCurrUnit, target, mSkillInfo, mSkillLevel, 0, BattleManager.ADD_IMMEDIATELY_EFFECT);
				SubSkillProcess_One(1, target, isCritical);
				mEffect.PlayHit(j, target, SkillHitEnd);
			}
			yield return new WaitForSeconds (0.5f);
		}
	}
	private void YISUNSIN_2() {
		// Grants a fixed +30 to both critical stats for the duration of sub-effect 0. A missing
		// table entry skips only that stat.
		SubSkillType[] skills = { SubSkillType.eCriticalDamage, SubSkillType.eCriticalRate };
		int[] values = { 30, 30 };
		for(int i = 0; i < skills.Length; i++){
			SkillSubInfo subInfo = SkillSubTable.GetSkillSubInfo(skills[i], SkillSubInfo.BuffType.BUFF);
			if(subInfo == null){
				continue;
			}
			mCurrUnit.SubSkillProcess(mCurrUnit.Key, subInfo, mSkillInfo.subEffectInfo[0].duration, values[i]);
		}
		
		MonoSingleton<EffectManager>.Instance.GetSkillEffect ("hit_skill_criup", "hit", mCurrUnit.GetAction.GetEffectPos);
		StartCoroutine (YISUNSIN_2_CR ());
	}
	private IEnumerator YISUNSIN_2_CR() {
		yield return new WaitForSeconds (1f);
		mCurrUnit.GetAction.Tween_Attack_Foot (() => {
			// Five hits through ContinueHit_CR. The last counted hit grants turn recovery when
			// IsTargetDie returns true, then ends the skill.
			StartCoroutine (ContinueHit_CR (5, () => {
				mCurrCount++;
				if (mCurrCount >= mTotalCount) {
					if(IsTargetDie()){
						MonoSingleton<BattleManager>.Instance.IsTurnRecovery = true;
					}
					SkillEnd ();
				}
			},false));
		});
	}
	private void HONGKILDONG_2() {
		StartCoroutine (ContinueFireBow_CR (3, false));
	}
	private void NONGAE_1() {
		// Heals at most two targets, because mActionCount is the smaller of the target count and
		// 2; each heal counts as one hit.
		mActionCount = Mathf.Min (mTargets.Count, 2);
		mTotalCount = mActionCount;

		// Sorts by HP fraction, ascending, so the most wounded come first. The float cast keeps
		// the division fractional: 30 of 100 (0.3) sorts before 80 of 200 (0.4).
		mTargets.Sort (delegate(BattleCard x, BattleCard y) {
			float xValue = x.HP / (float)x.Max_HP;
			float yValue = y.HP / (float)y.Max_HP;
			return xValue.CompareTo (yValue);
		});

		MonoSingleton<BattleManager>.Instance.Buff (mCurrUnit, mSkillInfo);
		for (int i = 0; i < mActionCount; i++) {
			BattleCard target = mTargets [i];
			// The heal amount comes from the sub value at the same index, so the most wounded
			// target gets sub value 0 and the next gets sub value 1.
			int healValue = mSkillInfo.GetSubValue (i, mSkillLevel);
			MonoSingleton<BattleManager>.Instance.SubType_Heal (target, healValue);
			mEffect.PlayHit (0, target, SkillHitEnd);
		}
	}
	private void IMGGUKJEONG_2() {
		//임꺽정 일반공격 2회
		mCurrUnit.GetAction.Tween_Attack_Foot (() => {
			StartCoroutine(ContinueHit_CR(2, SkillHitEnd, false));
		});
	}
	private void LEESEONGGYE_2() {
		StartCoroutine (MultyFireBow_OneShoot_CR (1));
	}
	private void HWANGJINE_1() {
		BattleCard target = mTargets [0];
		// The team heal and sub-effect 2 happen only if sub-effect 0 succeeds on the first target.
		// Either way, the hit effect plays on that target.
		if(MonoSingleton<BattleManager>.Instance.CheckSubSkill (0, mSkillInfo, mSkillLevel, mCurrUnit, target, false, false))
		{
			foreach (BattleCard card in MonoSingleton<BattleManager>.Instance.GetCardList.Values) {
				if(card.IsEnemy != mCurrUnit.IsEnemy){
					continue;
				}
				int healValue = mSkillInfo.GetSubValue (1, mSkillLevel);
				MonoSingleton<BattleManager>.Instance.SubType_Heal (card, healValue);
				MonoSingleton<EffectManager>.Instance.GetSkillEffect ("hit_skill_heal", "hit", card.GetAction.GetEffectPos);
				MonoSingleton<BattleManager>.Instance.CheckSubSkill(2, mSkillInfo, mSkillLevel, mCurrUnit, card, false, false);
			}
		}
		mEffect.PlayHit (0, target, SkillHitEnd);
	}
	private void SINLIB_1() {
		StartCoroutine (ContinueFireBow_Random_CR (5, false));
	}
	private void KWONYUL_1() {
		PlayShoot (ArmyType.None);
		mCurrUnit.GetAction.Tween_Punch (-3f, 1.5f);
		mEffect.PlayBullet (0, mTargets [0], (shot, t) => {
			// CHECK_SUBEFFECT and ADD_IMMEDIATELY_EFFECT are combined as a bit mask for this
			// single attack.
			MonoSingleton<BattleManager>.Instance.Attack (mCurrUnit, t, mSkillInfo, mSkillLevel, 0, (BattleManager.CHECK_SUBEFFECT | BattleManager.ADD_IMMEDIATELY_EFFECT)); 
			SkillSubInfo subInfo = SkillSubTable.GetSkillSubInfo (SubSkillType.eMuddle, SkillSubInfo.BuffType.DEBUFF);
			// After the attack, an existing eMuddle debuff on the target is lengthened by the full
			// duration of sub-effect 1. A target without that debuff is left as it is.
			SubSkillData buffData = t.GetSkillBuffData (subInfo.buff_type == SkillSubInfo.BuffType.BUFF, (SubSkillType)subInfo.sub_type);
			if (buffData != null) {
				int incValue = mSkillInfo.subEffectInfo [1].duration;
				if (incValue > 0) {
					MonoSingleton<BattleManager>.Instance.IncreaseBuffTime (t, subInfo.buff_type, subInfo.sub_type, incValue);
				}
			}
			mEffect.PlayHit (shot, t, SkillCannonHitEnd); 
		});
	}
	private void KWONYUL_2() {
		mSubEffectOn.Clear ();
		StartCoroutine (KWONYUL_2_CR ());
	}

	private IEnumerator KWONYUL_2_CR() {
		Dictionary<int, int> countList = new Dictionary<int, int> ();
		bool isMultipleDamage = false;
		bool isTurnRecovery = false;
		mActionCount = 5;
		mTotalCount = 5;
		// The loop fires one bullet per entry that SelectRandomTarget leaves in mTargets. Hits are
		// counted per card key so that repeated hits on the same card can be detected.
		SelectRandomTarget (5);

		int iMax = mTargets.Count;
		for (int i = 0; i < iMax; i++) {
			BattleCard target = mTargets [i];
			if (!target.IsBoss) {
				Hashtable look = new Hashtable();
				look.Add("looktarget", target.transform);
				look.Add("time", 0.1f);
				iTween.LookTo(mCurrUnit.GetAction.GetParentObj, look);
				yield return new WaitForSeconds(0.15f);
			}
			PlayShoot (ArmyType.None);
			mCurrUnit.GetAction.Tween_Punch (-2f, 0.5f);
			mEffect.PlayBullet (i, target, (shot, bulletTarget) => { 
				// These flags are shared by all bullet callbacks: once any card has been hit
				// twice, every later bullet adds eMultiplyDamage at rate 100. For example, with
				// hits A, B, A, A, C run in that order, the third hit sets the flag, the fourth
				// and fifth get the bonus, and the fourth also sets isTurnRecovery.
				if(isMultipleDamage){
					int value = mSkillInfo.GetSubValue(1, mSkillLevel);
					mCurrUnit.AddImmediatelySubData(SubSkillType.eMultiplyDamage, value, 100);
				}
				bool isCritical = MonoSingleton<BattleManager>.Instance.Attack (mCurrUnit, bulletTarget, mSkillInfo, mSkillLevel); 
				SubSkillProcess_One(0, bulletTarget, isCritical);
				int count = 0;
				// Counts are keyed by the card fired at in this iteration.
				if(!countList.TryGetValue(target.Key, out count)){
					countList.Add(target.Key, 1);
					count = 1;
				}else {
					countList[target.Key]++;
					count++;
				}
				if(count >= 2){
					isMultipleDamage = true;
				}
				if(count >= 3){
					isTurnRecovery = true;
				}
				mEffect.PlayHit (shot, bulletTarget, () => {
					mCurrCount++;
					if(mCurrCount >= mTotalCount){
						// A third hit on any card grants sub-effect 2 to the caster plus turn
						// recovery. This is checked only once, at the final counted hit.
						if(isTurnRecovery){
							MonoSingleton<BattleManager>.Instance.CheckSubSkill (2, mSkillInfo, mSkillLevel, mCurrUnit, mCurrUnit, false, false);
							MonoSingleton<EffectManager>.Instance.GetSkillEffect ("hit_skill_criup", "hit", mCurrUnit.GetAction.GetEffectPos);
							MonoSingleton<BattleManager>.Instance.IsTurnRecovery = true;
						}
						// Invoke calls SkillEnd by name, so the skill ends one second after the
						// last hit.
						Invoke("SkillEnd", 1f);
					}
				});  
			});

			yield return new WaitForSeconds(0.7f);
		}
	}
	private void IEYASU_1() {
		mSubEffectOn.Clear ();
		mCurrUnit.GetAction.Tween_Attack_Horse (() => {
			// Two hits that end in IEYASU_1_END, which does its own counting.
			StartCoroutine(ContinueHit_CR(2, IEYASU_1_END, true));
		});
	}
	private void IEYASU_1_END() {
		mCurrCount++;
		if (mCurrCount >= mTotalCount) {
			// Runs only while the caster has no LookTarget. It fixes the first target as
			// LookTarget, shows the lock on the HUD, grants turn recovery, and attaches a passive
			// entry built from skill 813 to that target.
			if (mCurrUnit.LookTarget == null) {
				mCurrUnit.LookTarget = mTargets [0];
				mCurrUnit.HudItem.LockInfTarget (true, mCurrUnit.LookTarget);

				MonoSingleton<BattleManager>.Instance.IsTurnRecovery = true;

				SkillInfo Excellence_Skill = SkillTable.GetSkillInfo (813);
				SkillInfo.SubEffectInfo Excellence_Sub = Excellence_Skill.subEffectInfo [0];
				mCurrUnit.HudItem.ShowSubEffectName(true, Excellence_Skill.GetSkillName);

				SubSkillData subData = new SubSkillData ();
				subData.caster = mCurrUnit.Key;
				subData.skillInfo = Excellence_Skill;
				subData.subInfo = SkillSubTable.GetSkillSubInfo (Excellence_Sub.duration);
				// The entry's value is stored negated and filed under eAddDamage_Original in the
				// target's active passive list. The list is created if that key is absent.
				subData.value = -Excellence_Sub.value;
				subData.rate = Excellence_Sub.rate;
				List<SubSkillData> list;
				if (!mCurrUnit.LookTarget.GetActivePassiveList.TryGetValue (SubSkillType.eAddDamage_Original, out list)) {
					list = new List<SubSkillData> ();
					mCurrUnit.LookTarget.GetActivePassiveList.Add (SubSkillType.eAddDamage_Original, list);
				}
				list.Add (subData);
			}
			SkillEnd ();
		}
	}
	private void IEYASU_2() {
		StartCoroutine (IEYASU_2_CR ());
	}
	private IEnumerator IEYASU_2_CR() {
		int buffCount = 0;
		foreach (BattleCard enemy in MonoSingleton<BattleManager>.Instance.GetCardList.Values) {
			if (enemy.IsEnemy == mCurrUnit.IsEnemy) {
				continue;
			}
			// Each card's buff count is read before DeleteAllSubSkill runs on that same card.
			buffCount += enemy.GetSkillBuffList.Count;
			enemy.DeleteAllSubSkill (true);
			MonoSingleton<EffectManager>.Instance.GetSkillEffect ("hit_skill_impossiblerecovery", "hit", enemy.GetAction.GetEffectPos, 1f);
		}
		if (buffCount > 0) {
			// Both the heal and the bonus damage scale with the count. For example, 3 buffs with
			// sub value 0 of 50 heal 150, and sub value 1 of 10 adds 30 damage at rate 100 to the
			// caster before its single hit.
			int healValue = buffCount * mSkillInfo.GetSubValue (0, mSkillLevel);
			MonoSingleton<BattleManager>.Instance.SubType_Heal (mCurrUnit, healValue);
			MonoSingleton<EffectManager>.Instance.GetSkillEffect ("hit_skill_heal", "hit", mCurrUnit.GetAction.GetEffectPos, 1f);
			yield return new WaitForSeconds (1f);
			
			int addDamage = buffCount * mSkillInfo.GetSubValue (1, mSkillLevel);
			mCurrUnit.AddImmediatelySubData (SubSkillType.eAddDamage, addDamage, 100);
		}
		mCurrUnit.GetAction.Tween_Attack_Horse (() => {
			StartCoroutine(ContinueHit_CR(1, SkillHitEnd, false));
		});
	}
	private void HIDEYOSHI_1() {
		mSubEffectOn.Clear ();
		StartCoroutine (ContinueFireBow_CR (2, true));
	}
	private void HIDEYOSHI_2() {
		//저격
		//필살기 대기
		if (mCurrUnit.LockInTarget == null) {
			// A cast made with no lock only marks mTargets[0] with this skill, shows the lock and
			// ends without damage. A cast made while a lock exists fires at mTargets[0] and clears
			// the lock.
			mCurrUnit.LockInTarget = mTargets [0];
			mCurrUnit.LockInSkill = mSkillInfo;
			mCurrUnit.HudItem.LockInfTarget (true, mTargets [0]);
			SkillEnd();
		}else{
			//발동
			PlayShoot (ArmyType.None);

			// The critical is forced at rate 100. Bonus damage is drawn from rate to value
			// inclusive, because int Random.Range excludes its upper bound; rate 20 and value 50
			// give a result from 20 to 50.
			mCurrUnit.AddImmediatelySubData (SubSkillType.eAddCritical, 0, 100);

			int rate = mSkillInfo.subEffectInfo [0].rate;
			int value = mSkillInfo.subEffectInfo [0].value;
			int randomValue = Random.Range (rate, (value + 1));
			mCurrUnit.AddImmediatelySubData (SubSkillType.eAddDamage, randomValue, 100);
			
			mEffect.PlayBullet (0, mTargets [0], SkillBulletHit);
			mCurrUnit.GetAction.Tween_Punch (0.5f, 0.5f);
			mCurrUnit.LockInTarget = null;
			mCurrUnit.LockInSkill = null;
			mCurrUnit.HudItem.LockInfTarget (false, null);
		}
	}
	private void GENSAI_1() {
		// Applies sub-effect 0 to all targets. After the last hit callback, a coroutine waits 0.5
		// seconds, then applies sub-effect 1 to the caster and ends the skill.
		MonoSingleton<BattleManager>.Instance.Buff (mCurrUnit, mSkillInfo);

		for (int i = 0; i < mTargets.Count; i++) {
			BattleCard target = mTargets [i];
			MonoSingleton<BattleManager>.Instance.CheckSubSkill (0, mSkillInfo, mSkillLevel, mCurrUnit, target, false, false);
			mEffect.PlayHit (0, target, () => {
				mCurrCount++;
				if (mCurrCount >= mTotalCount) {
					StartCoroutine(GENSAI_1_CR());
				}
			});
		}
	}

	private IEnumerator GENSAI_1_CR() {
		yield return new WaitForSeconds (0.5f);
		MonoSingleton<EffectManager>.Instance.GetSkillEffect ("hit_skill_ignoredefense", "hit", mCurrUnit.GetAction.GetEffectPos, 1f);
		MonoSingleton<BattleManager>.Instance.CheckSubSkill (1, mSkillInfo, mSkillLevel, mCurrUnit, mCurrUnit, false, false);
		SkillEnd ();
	}

	private void MASAMUNE_2() {
		// The counts are set before the tween, so the total is fixed at 3 * targets before any hit
		// lands.
		mActionCount = 3;
		mTotalCount = mActionCount * mTargets.Count;
		
		mCurrUnit.GetAction.Tween_Attack_Horse (() => {
			StartCoroutine(MASAMUNE_2_CR());
		});
	}
	
	private IEnumerator MASAMUNE_2_CR() {
		for (int j = 0; j < mActionCount; j++) {
			PlayShoot (ArmyType.None);
			mCurrUnit.GetAction.Tween_Punch (1f, 0.45f);
			for (int i = 0; i < mTargets.Count; i++) {
				BattleCard target = mTargets [i];

				//3타
				if(j == 2){
					int rate = mSkillInfo.GetSubRate(j, mSkillLevel);
					mCurrUnit.AddImmediatelySubData(SubSkillType.eIgnoreDefence, 0, rate);
				}
				bool isCritical = MonoSingleton<BattleManager>.Instance.Attack (mCurrUnit, target, mSkillInfo, mSkillLevel);
				if(j < 2){
					MonoSingleton<BattleManager>.Instance.CheckSubSkill(j, mSkillInfo, mSkillLevel, mCurrUnit, target, isCritical, true);
				}
				mEffect.PlayHit(j, target, SkillHitEnd);
			}
			yield return new WaitForSeconds (0.5f);
		}
	}
}
