/*
 * Builds a card's mesh display from its UserCardInfo: class icon, grade stars, break-limit marker,
 * a frame texture by birth grade, the hero image and a two-digit level. For each group, SetCard
 * and Set_Level first deactivate every renderer and then activate the one chosen by index, so at
 * most one entry per group shows.
 */
using UnityEngine;

public class BattleCard_Hide : MonoBehaviour
{
	
	[SerializeField] private MeshRenderer mrImage = null;
	[SerializeField] private GameObject goFrame = null;
	[SerializeField] private GameObject goBreakLimitFrame = null;

	[SerializeField] private GameObject goClassRoot = null;
	[SerializeField] private GameObject goStarRoot = null;
	[SerializeField] private GameObject goLevelRoot = null;
	[SerializeField] private GameObject goBreakLimitRoot = null;

	[SerializeField] private Transform tfLevelCenter = null;
	[SerializeField] private Transform tfLevelOne = null;
	[SerializeField] private GameObject goLevelTen = null;
	[SerializeField] private GameObject goLevelOne = null;
	
	private MeshRenderer[] mrClass = null;
	private MeshRenderer[] mrStar = null;
	private MeshRenderer[] mrLevelOne = null;
	private MeshRenderer[] mrLevelTen = null;
	private MeshRenderer[] mrBreakLimit = null;
	private MeshRenderer[] mrFrame = null;
	private GameObject goBreakLimitParent = null;

	/// <summary>
	/// Inactive children are included because most entries are kept hidden.
	/// </summary>
	void Awake()
	{
		mrClass = goClassRoot.GetComponentsInChildren<MeshRenderer>(true);
		mrStar = goStarRoot.GetComponentsInChildren<MeshRenderer>(true);
		mrLevelOne = goLevelOne.GetComponentsInChildren<MeshRenderer>(true);
		mrLevelTen = goLevelTen.GetComponentsInChildren<MeshRenderer>(true);
		mrBreakLimit = goBreakLimitRoot.GetComponentsInChildren<MeshRenderer>(true);
		mrFrame = goFrame.GetComponentsInChildren<MeshRenderer>(true);

		goBreakLimitParent = goBreakLimitRoot.transform.parent.gameObject;
	}

	public void SetCard(BattleCard card, UserCardInfo info)
	{
		#region Class
		
		for (int i = 0; i < mrClass.Length; i++)
			NGUITools.SetActive(mrClass[i].gameObject, false);

		// Index into mrClass: Foot 0, Horse 1, Archer 2, Cannon 3, any other type 0.
		int armyType = GetArmyType((ArmyType)info.GetCardInfo.army_index);
		NGUITools.SetActive(mrClass[armyType].gameObject, true);
		
		#endregion

		#region Star
		for (int i = 0; i < mrStar.Length; i++)
			NGUITools.SetActive(mrStar[i].gameObject, false);
		
		// Grade counts from 1, so grade 3 shows mrStar[2]; a grade of 0 or above the star count is
		// out of range.
		int starIndex = info.GetCardInfo.grade-1;
		NGUITools.SetActive(mrStar[starIndex].gameObject, true);
		#endregion

		#region BreakLimit
		for (int i = 0; i < mrBreakLimit.Length; i++)
			NGUITools.SetActive(mrBreakLimit[i].gameObject, false);

		if (info.BreakLimitCount > 0)
		{
			bool isTempValueHiddenFrame = false;

			NGUITools.SetActive(goFrame, !isTempValueHiddenFrame);
			NGUITools.SetActive(goBreakLimitFrame, isTempValueHiddenFrame);

			NGUITools.SetActive(goBreakLimitParent, true);
			// BreakLimitCount 1 shows the first marker; the count must not exceed the number of
			// markers.
			NGUITools.SetActive(mrBreakLimit[info.BreakLimitCount-1].gameObject, true);
		}
		else
		{
			NGUITools.SetActive(goFrame, true);
			NGUITools.SetActive(goBreakLimitFrame, false);
			NGUITools.SetActive(goBreakLimitParent, false);
		}
		#endregion

		// 기초 등급에 의존됨
		int grade = info.GetCardInfo.birth_grade;
		Texture frameTex = CardFrameTable.Instance.GetCardFrameInfo(grade).Tex;
		
		// 그레이드 적용
		for (int i = 0; i < mrFrame.Length; i++)
			mrFrame[i].material.mainTexture = frameTex;
		
		for (int i = 0; i < mrStar.Length; i++)
			mrStar[i].material.mainTexture = frameTex;

		#region Image

		ImageManager.LoadHeroMeshImage(mrImage, info.GetCardInfo.image_name);

		#endregion
	}

	/// <summary>
	/// Splits the level into digits: 27 gives ones 7 and tens 2, shows the tens group and moves the
	/// ones digit to its side anchor, while 7 hides the tens and centers the ones digit. Each digit
	/// group needs ten renderers in order 0 to 9.
	/// </summary>
	public void Set_Level(int level)
	{
		int un = level % 10;
		int ten = level / 10;
		
		NGUITools.SetActive(goLevelTen, (ten >= 1));
		
		// Reparenting and then zeroing localPosition snaps the ones digit onto the chosen anchor.
		goLevelOne.transform.parent = (ten >= 1) ? tfLevelOne : tfLevelCenter;
		goLevelOne.transform.localPosition = Vector3.zero;
		
		for(int i = 0 ; i < 10 ; i++)
		{
			NGUITools.SetActive(mrLevelOne[i].gameObject, false);
			NGUITools.SetActive(mrLevelTen[i].gameObject, false);
			
			if(i == un)
				NGUITools.SetActive(mrLevelOne[i].gameObject, true);

			if(i == ten)
				NGUITools.SetActive(mrLevelTen[i].gameObject, true);
		}
	}

	int GetArmyType(ArmyType type)
	{
		if (type ==	ArmyType.Foot)		return 0;	// 보병
		if (type ==	ArmyType.Horse)		return 1;	// 기병
		if (type ==	ArmyType.Archer)	return 2;	// 궁병
		if (type ==	ArmyType.Cannon)	return 3;	// 포병
		return	0;
	}
}
