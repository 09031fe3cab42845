/*
 * Builds and drives the hero tower floor list. Create instantiates one HeroTower_Floor per table
 * floor under the grid, in floor order, and keeps them in mFloorList. Update_Tower indexes that
 * list by zero-based floor, so it needs Create to have run first. Update_Tower refreshes every
 * floor, scrolls to the user's current floor and attaches the effect marker to it. SelectFloor
 * moves the arrow marker onto the floor passed in, which is typically the one handed back through
 * the Create callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroTower_Tower : MonoBehaviour
{
    [SerializeField] private GameObject prefFloor;
    [SerializeField] private UIScrollView scrollFloor;
    [SerializeField] private UIGrid gridFloorRoot;
    
    [SerializeField] private Transform trArrow;
    [SerializeField] private Transform tfEffect;
    
    /// <summary>
    /// Index i holds floor i+1, because Create adds floors starting from 1.
    /// </summary>
    private List<HeroTower_Floor> mFloorList = new List<HeroTower_Floor>();

    public void Create(System.Action<HeroTower_Floor> callback)
    {
        for(int i = 1, max = HeroTowerTable.TotalFloor; i <= max; i++)
        {
            GameObject obj = NGUITools.AddChild(gridFloorRoot.gameObject, prefFloor);
            
            // Zero-padded to two digits, so floor 7 becomes "0_07" and two-digit floor names keep
            // numeric order when compared as text.
            obj.name = string.Format("0_{0:00}", i);

            HeroTower_Floor floor = obj.GetComponent<HeroTower_Floor>();
            floor.InitItem(i, callback);
            
            mFloorList.Add(floor);
        }
        
        gridFloorRoot.Reposition();
        scrollFloor.ResetPosition();
    }

    public void Update_Tower()
    {
        // 모든층 업데이트. 
        for(int i = 0, max = HeroTowerTable.TotalFloor; i < max; i++)
        {
            mFloorList[i].UpdateFloor();
        }
        
        // The user's floor is converted to a zero-based index so it lines up with mFloorList and
        // the scroll fraction.
        int currentFloor    = MonoSingleton<UserInfo>.Instance.HTInfo.Floor - 1;
        int totalFloor      = HeroTowerTable.TotalFloor - 1;
        // The floor index maps linearly onto the scrollbar. With 50 floors, floor 1 gives 1 - 0/49
        // = 1 and floor 50 gives 1 - 49/49 = 0.
        scrollFloor.verticalScrollBar.value = 1f - (currentFloor / (float)totalFloor);


        // The effect is only shown while the index is within the list. A floor value past the last
        // floor hides it.
        bool isActiveEffect = currentFloor <= totalFloor;
        NGUITools.SetActive(tfEffect.gameObject, isActiveEffect);
        
        if(isActiveEffect)
        {
            // Reparenting and zeroing the local position places the effect exactly on the current
            // floor item.
            tfEffect.parent         = mFloorList[currentFloor].transform;
            tfEffect.localPosition  = Vector3.zero;
        }
    }

    public void SelectFloor(HeroTower_Floor floor)
    {
        trArrow.parent          = floor.transform;
        trArrow.localPosition   = UIInvert.VectorRight * 104f;
    }
}
