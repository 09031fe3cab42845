/*
 * Fills a boss panel from a stage record: the stage name as title, the boss image loaded as a hero
 * image and, when the trait table has the stage's trait, that trait's icon and tooltip text.
 */
using UnityEngine;


public class ECInfo_BossInfo : MonoBehaviour
{
	[SerializeField] private UITexture	texBossImage		= null;
	[SerializeField] private UILabel	lbTitle				= null;
	[SerializeField] private UISprite	spTrait				= null;
	[SerializeField] private UILabel	lbTrait				= null;


	public void SetBossInfo(ECStageInfo stageInfo)
	{
		lbTitle.text = stageInfo.GetStageName;
		ImageManager.LoadImage(texBossImage, ImageManager.ImageType.Hero, stageInfo.boss_image);

		ECTraitInfo tInfo = ECTraitTable.GetECTraitInfo(stageInfo.trait);
		if (tInfo != null)
		{
			spTrait.spriteName = tInfo.icon_name;
			lbTrait.text = tInfo.GetTooltip;
		}
	}

}
