/*
 * Spawns HUD widgets for battle cards from prefabs. Normal HUDs go under this object, and boss
 * HUDs go under a caller-given parent. Death HUDs are created once per card, start hidden, and are
 * reactivated on later calls.
 */
using UnityEngine;

public class BattleHudUI : UIBase
{
	[SerializeField]
	private GameObject prefHud = null;
	[SerializeField]
	private GameObject prefBossHud = null;
	[SerializeField]
	private GameObject prefDeathHud = null;

	public void SetHud(BattleCard card, int type = 0)
	{
		// Any existing HUD on the card is destroyed immediately before a new one is built, so a
		// card does not keep two.
		if (card.HudItem != null)
			GameObject.DestroyImmediate(card.HudItem.gameObject);

		GameObject go = UIInvert.AddChild(gameObject, prefHud);
		BattleHud_Item hud = go.GetComponent<BattleHud_Item>();
		hud.SetHudData(card, type);
		hud.name = card.Key.ToString();

		// A card already at zero HP or below switches to its death display as soon as it is
		// created.
		if (card.HP <= 0)
			hud.DeathCard();
	}

	public void SetBossHud(BattleCard card, GameObject goParent)
	{
		if (card.HudItem != null)
			GameObject.DestroyImmediate(card.HudItem.gameObject);

		GameObject go = UIInvert.AddChild(goParent, prefBossHud);
		BattleHud_Item hud = go.GetComponent<BattleHud_Item>();
		hud.SetHudData(card, 0);
		hud.name = card.Key.ToString();
	}

	public void SetDeathHud(BattleCard_Death card)
	{
		// The card and the HUD are linked both ways. A new death HUD starts inactive, while a
		// reused one is relinked and shown.
		if (card.hud_death != null)
		{
			card.hud_death.LinkCard = card;
			NGUITools.SetActive(card.hud_death.gameObject, true);
		}
		else
		{
			GameObject go = UIInvert.AddChild(gameObject, prefDeathHud);
			BattleHud_Death hud = go.GetComponent<BattleHud_Death>();
			hud.LinkCard = card;
			card.hud_death = hud;
			NGUITools.SetActive(go, false);
			go.name = card.linkCard.Key + "_Death";
		}
	}
}
