/*
 * Fills one attack log row with the attack number, the damage with comma grouping, and up to five
 * hero mini images.
 */
using UnityEngine;

public class ECStatus_Item : MonoBehaviour
{
	[SerializeField] private UILabel			lbNo		= null;
	[SerializeField] private UILabel			lbScore		= null;

	[SerializeField] private UITexture[]		texCard		= null;


	public void SetData(S_ECAttackLog info)
	{
		lbNo.text = string.Format(MessageManager.GetMessage(MessageID.eEC_Attack_No), info.no);
		lbScore.text = Utility.InsertComma(info.damage);

		for (int i = 0; i < 5; ++i)
		{
			// A card index of 0 marks an empty slot, and its image is hidden.
			if (info.card_index[i] == 0)
			{
				NGUITools.SetActive(texCard[i].gameObject, false);
			}
			else
			{
				NGUITools.SetActive(texCard[i].gameObject, true);
				ImageManager.LoadHeroMiniImage(texCard[i], info.card_index[i]);
			}
		}
	}
}
