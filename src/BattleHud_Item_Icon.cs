/*
 * Lays out a card's buff and debuff icon row. Awake gathers the grid's icon sprites and their turn
 * labels. Set_Transform and ChangeCameraMode position, rotate and scale the base widget by HUD
 * type, with types 1 and 2 using slot-keyed layouts, and Update_SubSkill fills the icons from the
 * card's effects. mIsEnemy is recorded in Set_Transform and picks the above or below offset in
 * later Update_SubSkill calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleHud_Item_Icon : MonoBehaviour
{
    [SerializeField] UIWidget widgetBase;
    [SerializeField] UIGrid gridIconRoot;
    /// <summary>
    /// Parallel arrays: label i belongs to icon i, and their length caps how many effects can be
    /// shown.
    /// </summary>
    UISprite[] spIcons;
    UILabel[] lbRemainTurns;
    bool mIsEnemy = false;

    //=============================================================
    private Vector3 BuffPosition
    {
        // Places enemy rows 18 units above and ally rows 18 below, at x = -36, before UIInvert
        // adjusts the vector.
        get
        {
            float y = mIsEnemy ? 18f : -18f;
            Vector3 p = new Vector3(-36f, y, 0f);
            return UIInvert.InvertVector3(p);
        }
    }

    //=============================================================
    void Awake()
    {
        // Passing true includes inactive children, so icons that start hidden are still collected.
        spIcons = gridIconRoot.GetComponentsInChildren<UISprite>(true);
        lbRemainTurns = new UILabel[spIcons.Length];

        for (int i = 0; i < spIcons.Length; ++i)
        {
            lbRemainTurns[i] = spIcons[i].GetComponentInChildren<UILabel>(true);
        }
    }

    /// <summary>
    /// mIsEnemy is stored even when there is no widgetBase and the method returns early. Type
    /// values other than 0, 1 and 2 skip the layout but still fade in over 0.3 s from alpha 0.
    /// </summary>
    public void Set_Transform(bool isEnemy, int key, int type = 0)
    {
        mIsEnemy = isEnemy;
        if (widgetBase == null)
        {
            return;
        }

        if (type == 0)
        {
            // For type 0, enemy icons are shrunk to 0.7, raised 5 units and laid out with the grid
            // reversed vertically.
            widgetBase.transform.localScale = isEnemy ? Vector3.one * 0.7f : Vector3.one;
            widgetBase.transform.localPosition = isEnemy ? Vector3.up * 5f : Vector3.zero;
            gridIconRoot.pivot = UIWidget.Pivot.TopLeft;
            gridIconRoot.reversePosY = isEnemy;
            gridIconRoot.transform.localPosition = BuffPosition;
        }
        else if (type == 1)
        {
            Set_BossBattle(key);
        }
        else if (type == 2)
        {
            Set_BossBattle_Front(key);
        }

        widgetBase.alpha = 0f;
        TweenAlpha.Begin(widgetBase.gameObject, 0.3f, 1f).method = UITweener.Method.EaseInOut;
    }

    /// <summary>
    /// Only the boss layouts (types 1 and 2) are reapplied; other types leave the current layout.
    /// </summary>
    public void ChangeCameraMode(int key, int type)
    {
        if (type == 1)
        {
            Set_BossBattle(key);
        }
        else if (type == 2)
        {
            Set_BossBattle_Front(key);
        }
    }

    /// <summary>
    /// The key is a slot from 0 to 4. When the UI is inverted, slots 1 and 2 and slots 3 and 4 swap
    /// while 0 stays, so key 3 becomes 4. The lookup table has five entries, so the key must be in
    /// range there.
    /// </summary>
    private void Set_BossBattle(int key)
    {
        Vector3 basePos = Vector3.zero;
        Vector3 baseScale = Vector3.one;
        Quaternion baseRot = Quaternion.identity;
        Vector3 gridPos = Vector3.zero;
        Quaternion iconRot = Quaternion.identity;

        if (MonoSingleton<UIManager>.Instance.IsInvert)
        {
            int[] invertIndex = { 0, 2, 1, 4, 3 };
            key = invertIndex[key];
        }

        switch (key)
        {
            // 좌측상단
            case 0:
                basePos = new Vector3(2f, -2f, 0f);
                baseRot = Quaternion.Euler(0f, 0f, -48f);
                baseScale *= 0.85f;
                gridPos = new Vector3(-37f, -20f, 0f);
                break;

            // 좌측
            case 1:
                basePos = new Vector3(0f, -1f, 0f);
                baseRot = Quaternion.Euler(0f, 0f, -97f);
                baseScale *= 0.75f;
                gridPos = new Vector3(-37f, -19f, 0f);
                // The steeply rotated side slots give each icon a 90 degree local turn.
                iconRot = Quaternion.Euler(0f, 0f, 90f);
                break;

            // 좌측하단
            case 2:
                basePos = new Vector3(1.8f, 0f, 0f);
                baseRot = Quaternion.Euler(0f, 0f, -4f);
                gridPos = new Vector3(-39f, -21f, 0f);
                break;

            // 우측상단
            case 3:
                basePos = new Vector3(-1.3f, 0.7f, 0f);
                baseRot = Quaternion.Euler(0f, 0f, -116.3f);
                baseScale *= 0.7f;
                gridPos = new Vector3(-36f, -20f, 0f);
                iconRot = Quaternion.Euler(0f, 0f, 90f);
                break;
            // 우측하단
            case 4:
                basePos = new Vector3(1f, -2.5f, 0f);
                baseRot = Quaternion.Euler(0f, 0f, 22f);
                gridPos = new Vector3(-36f, -19.5f, 0f);
                break;
        }

        widgetBase.transform.localPosition = basePos;
        widgetBase.transform.localRotation = baseRot;
        widgetBase.transform.localScale = baseScale;
        gridIconRoot.transform.localPosition = gridPos;
        for (int i = 0; i < spIcons.Length; ++i)
        {
            spIcons[i].transform.localRotation = iconRot;
        }
    }
    /// <summary>
    /// Front layout: the side slots are mirrored by rotation, the back row is scaled to 0.9, and
    /// icon rotations are reset to undo Set_BossBattle.
    /// </summary>
    private void Set_BossBattle_Front(int key)
    {
        Vector3 baseScale = Vector3.one;
        Quaternion baseRot = Quaternion.identity;

        switch (key)
        {
            // 앞 가운데
            case 0:
                break;

            // 앞 좌측
            case 1:
                baseRot = Quaternion.Euler(0f, 0f, -18f);
                break;

            // 앞 우측
            case 2:
                baseRot = Quaternion.Euler(0f, 0f, 18f);
                break;

            // 뒤 좌측
            case 3:
                baseRot = Quaternion.Euler(0f, 0f, -38f);
                baseScale *= 0.9f;
                break;

            // 뒤 우측
            case 4:
                baseRot = Quaternion.Euler(0f, 0f, 38f);
                baseScale *= 0.9f;
                break;
        }

        widgetBase.transform.localPosition = Vector3.zero;
        widgetBase.transform.localRotation = baseRot;
        widgetBase.transform.localScale = baseScale;
        gridIconRoot.transform.localPosition = new Vector3(-37f, -20f, 0f);
        for (int i = 0; i < spIcons.Length; ++i)
        {
            spIcons[i].transform.localRotation = Quaternion.identity;
        }
    }

    /// <summary>
    /// Merges buffs and debuffs and sorts them by ascending order. Shows the first min(count, icon
    /// count) of them and hides the rest; with 7 effects and 5 icons, the last 2 are not shown.
    /// </summary>
    public void Update_SubSkill(BattleCard card)                                          // 서브 스킬 업데이트
    {
        List<SubSkillData> buffList = new List<SubSkillData>();

        // 수집
        foreach (SubSkillData data in card.GetSkillBuffList.Values)
        {
            buffList.Add(data);
        }
        foreach (SubSkillData data in card.GetSkillDebuffList.Values)
        {
            buffList.Add(data);
        }

        // 정렬
        buffList.Sort((x, y) =>
        {
            return x.order.CompareTo(y.order);
        });

        // 출력
        int i = 0;
        int count = 0;
        int iconMax = 0;
        count = buffList.Count;
        iconMax = spIcons.Length;

        for (; i < count && i < iconMax; ++i)
        {
            NGUITools.SetActive(spIcons[i].gameObject, true);
            spIcons[i].spriteName = buffList[i].subInfo.sub_icon_name;
            lbRemainTurns[i].text = buffList[i].remainTurn.ToString();
        }

        for (; i < spIcons.Length; ++i)
        {
            NGUITools.SetActive(spIcons[i].gameObject, false);
        }

        if (widgetBase != null)
        {
            // When there are more effects than fit on one grid line, the row is centred 18 units
            // above (enemy) or below (ally); otherwise it uses the top-left BuffPosition layout.
            if (count > gridIconRoot.maxPerLine)
            {
                gridIconRoot.pivot = UIWidget.Pivot.Top;
                gridIconRoot.transform.localPosition = mIsEnemy ? Vector3.up * 18f : Vector3.down * 18f;
            }
            else
            {
                gridIconRoot.pivot = UIWidget.Pivot.TopLeft;
                gridIconRoot.transform.localPosition = BuffPosition;
            }
        }

        gridIconRoot.Reposition();
    }
}
