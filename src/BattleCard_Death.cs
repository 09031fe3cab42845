/*
 * Lets the player pick a dead card to revive. While select mode is on, auto play is off and the
 * battle waits for a revive target, a left click whose ray hits this object's collider passes
 * linkCard to BattleManager, unless the card detail or auto play status UI is open.
 */
using UnityEngine;

public class BattleCard_Death : MonoBehaviour
{
	public BattleCard linkCard = null;
	public BattleHud_Death hud_death = null;

	private bool mIsSelectMode = false;
	public bool SetSelectMode
	{
		set
		{
			// Setting the same value again does nothing, so the arrow is shown or hidden only on a
			// change.
			if (mIsSelectMode == value)
				return;

			mIsSelectMode = value;
			if (hud_death == null)
				return;

			if (mIsSelectMode)
				hud_death.ShowSelectArrow();
			else
				hud_death.HideSelectArrow();
		}
	}


	void Update()
    {
    	if (TempValue.IsAutoPlay)
			return;

		if (mIsSelectMode == false)
			return;

		if (MonoSingleton<BattleManager>.Instance.BattleState != BattleManager.BattleStateType.SELECT_REVIVE_TARGET)
			return;
		
    	if (Input.GetMouseButtonDown(0))
		{
	        Ray ray = MonoSingleton<BattleManager>.Instance.GetBattleCamera.ScreenPointToRay(Input.mousePosition);
	        RaycastHit hit;
			
	        if (Physics.Raycast(ray, out hit))
			{
				if (hit.collider.gameObject == this.gameObject)
				{
					// @Sub 부활 대상을 누를때 처리
					Click_Card();
				}
			}
		}
    }
	
    void Click_Card()
    {
		if (MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.CardDetailUI))
			return;

		// AutoPlayState UI 체크
		if (MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.AutoPlayStateUI))
			return;


		MonoSingleton<BattleManager>.Instance.Select_ReviveTarget(linkCard);
    }
}
