using UnityEngine;

/// <summary>
/// Another player's visit, opened by OtherUserInfo.Visit_OtherUser once the player's heroes and
/// equipment have come: the name, the level and each hero (a small tile opens its detail) with the
/// equipment it wears. Back closes it, over the screen it was opened from.
/// </summary>
public class OtherUserUI : UIBase
{
	[SerializeField] private UILabel	lbName;
	[SerializeField] private UILabel	lbLevel;
	[SerializeField] private UIGrid		gridHero;
	[SerializeField] private Card_Deck	prefHero;
	[SerializeField] private UILabel	prefEquip;

	public override void Open()
	{
		base.Open();

		OtherUserInfo info = MonoSingleton<OtherUserInfo>.Instance;
		lbName.text = info.NickName;
		lbLevel.text = MessageManager.GetMessage(MessageID.eFriend_Lv, info.Level);

		// The tiles of an earlier visit go.
		NGUITools.DestroyChildren(gridHero.transform);
		foreach (UserCardInfo card in info.CardList.Values)
		{
			GameObject goHero = UIInvert.AddChild(gridHero.gameObject, prefHero.gameObject);
			goHero.GetComponent<Card_Deck>().SetCard(card.UniqueIndex, false, false);

			// Example: a sword upgraded three times shows "Name(Rare) +3".
			foreach (S_EquipInfo equip in card.WearEquipList)
			{
				string name = equip.equipInfo.GetEquipName;
				UIInvert.AddChild(goHero, prefEquip.gameObject).GetComponent<UILabel>().text = equip.upgrade_count > 0 ? string.Format("{0} +{1}", name, equip.upgrade_count) : name;
			}
		}
		gridHero.Reposition();
	}
}
