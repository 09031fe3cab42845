using UnityEngine;

public class BattleCard_Render : MonoBehaviour {

    [SerializeField] private GameObject goDefault;

    /// <summary>
    /// Optional hide-state view; every use of it is null-checked, so cards without one still work.
    /// </summary>
    [SerializeField] private BattleCard_Hide scHide; 

    /// <summary>
    /// SetCard moves this model out from under the card, so it is not destroyed along with the card
    /// and Destroy has to remove it explicitly.
    /// </summary>
    [SerializeField] private Transform tfDeathModel;        // 영웅 사망 메쉬 (인스턴스화)
    [SerializeField] private BattleCard_Death scDeath;      // 영웅 사망 복구 스크립트

    [SerializeField] private MeshRenderer mrImage;      // 영웅 이미지
    
    [SerializeField] private GameObject goFrame;            // 프레임
    [SerializeField] private GameObject goBreakLimitFrame;  // 돌파한도 프레임
    [SerializeField] private GameObject goClassRoot;        // 직업 부모
    [SerializeField] private GameObject goStarRoot;         // 등급 부모
    [SerializeField] private GameObject goLevelRoot;
    [SerializeField] private GameObject goBreakLimitRoot;   // 돌파한도 부모
    
    [SerializeField] private Transform tfLevelCenter;       // 1~9 레벨 위치
    [SerializeField] private Transform tfLevelOne;          // 10~99레벨 1의 자릿수 부모.
    [SerializeField] private GameObject goLevelTen;         // 10~99레벨 10의 자릿수 부모.
    [SerializeField] private GameObject goLevelOne;         // 1의 자릿수.

    /// <summary>
    /// These arrays are filled in Awake with inactive children included, and their order follows
    /// the hierarchy, so child order decides which index means which class, grade, digit or limit.
    /// </summary>
    private MeshRenderer[]      mrClass;        // 직업 배열
    private MeshRenderer[]      mrStar;         // 등급 배열
    private MeshRenderer[]      mrLevelOne;     // 레벨 배열 1의자리수
    private MeshRenderer[]      mrLevelTen;     // 레벨 배열 십의자리수
    private MeshRenderer[]      mrBreakLimit;   // 돌파 한도 배열

    private MeshRenderer[]      mrFrame;        // 프레임 배열    

    private GameObject           goBreakLimitParent;                        // 돌파 한도 부모

    /// <summary>
    /// Image tint used by Set_Mezz for mezz type 1; MEZZ_COLOR_2 is used for type 2.
    /// </summary>
    private readonly Color      MEZZ_COLOR = UtilityColor.GetColor(80, 80, 80);
    private readonly Color      MEZZ_COLOR_2 = UtilityColor.GetColor(218, 112, 255);


    public BattleCard_Death     GetDeath    { get { return scDeath; } }

    /// <summary>
    /// Starts true so that the first SetHide = false counts as a change and activates goDefault.
    /// </summary>
    private bool        mIsHide = true;
    public bool         SetHide     // 보여 주기
    {
        set
        {
            // Only acts on a real change; not hidden shows goDefault, hidden shows the hide object
            // instead.
            if(value != mIsHide)
            {
                mIsHide = value;

                NGUITools.SetActive(goDefault, !value);
                if (scHide != null)
                    NGUITools.SetActive(scHide.gameObject, value);
            }
        }
    }

	//------------------------------------------------------------------------------------------------------
	void Awake () 
    {
        // Awake must run before SetCard or Set_Level, which index into these arrays.
        mrClass = goClassRoot.GetComponentsInChildren<MeshRenderer>(true);
        mrStar = goStarRoot.GetComponentsInChildren<MeshRenderer>(true);
        mrLevelOne = goLevelOne.GetComponentsInChildren<MeshRenderer>(true);
        mrLevelTen = goLevelTen.GetComponentsInChildren<MeshRenderer>(true);
        mrBreakLimit = goBreakLimitRoot.GetComponentsInChildren<MeshRenderer>(true);
        mrFrame = goFrame.GetComponentsInChildren<MeshRenderer>(true);
        // The break-limit group is switched on or off through its parent, not the root itself.
        goBreakLimitParent = goBreakLimitRoot.transform.parent.gameObject;
	}    

    public void Destroy()
    {
        if (tfDeathModel != null)
            NGUITools.Destroy(tfDeathModel.gameObject);
    }

    public void SetCard(BattleCard card, UserCardInfo info)
    {
        SetHide = false;

        // The death model sits beside the card, raised 0.3 units, and stays inactive until
        // Set_Death.
        tfDeathModel.parent = transform.parent;
        tfDeathModel.localPosition = Vector3.up * 0.3f;
        NGUITools.SetActive(tfDeathModel.gameObject, false);

        scDeath.linkCard = card;

        for (int i = 0; i < mrClass.Length; i++)
            NGUITools.SetActive(mrClass[i].gameObject, false);

        // Class children must be ordered Foot, Horse, Archer, Cannon to match GetArmyType.
        int classIndex = GetArmyType((ArmyType)info.GetCardInfo.army_index);
        NGUITools.SetActive(mrClass[classIndex].gameObject, true);

        for (int i = 0; i < mrStar.Length; i++)
            NGUITools.SetActive(mrStar[i].gameObject, false);

        // Grade is one-based: grade 3 lights star index 2, and grade 0 would index -1.
        int starIndex = info.GetCardInfo.grade - 1;
        NGUITools.SetActive(mrStar[starIndex].gameObject, true);

        for (int i = 0; i < mrBreakLimit.Length; i++)
            NGUITools.SetActive(mrBreakLimit[i].gameObject, false);

        // A count of 2 lights mrBreakLimit[1]; the count must not exceed the array length.
        if (info.BreakLimitCount > 0)                 // 돌파횟수가 1회 이상일때
        {
            // With isCollab fixed at false, this branch shows the normal frame and hides the
            // break-limit frame.
            bool isCollab = false;    // 평시엔 false로. 이벤트 땐 true로.

            NGUITools.SetActive(goFrame, !isCollab);
            NGUITools.SetActive(goBreakLimitFrame, isCollab);
            NGUITools.SetActive(goBreakLimitParent, true);
            NGUITools.SetActive(mrBreakLimit[info.BreakLimitCount - 1].gameObject, true);
        }

        else
        {
            NGUITools.SetActive(goFrame, true);
            NGUITools.SetActive(goBreakLimitFrame, false);
            NGUITools.SetActive(goBreakLimitParent, false);
        }

        // One birth-grade texture is applied to both frame and star renderers; reading .material
        // gives each renderer its own material instance.
        int frameIndex = info.GetCardInfo.birth_grade;
        Texture t = CardFrameTable.Instance.GetCardFrameInfo(frameIndex).Tex;
        for (int i = 0; i < mrFrame.Length; i++ )
            mrFrame[i].material.mainTexture = t;
        for (int i = 0; i < mrStar.Length; i++)
            mrStar[i].material.mainTexture = t;

        ImageManager.LoadHeroMeshImage(mrImage, info.GetCardInfo.image_name);

        if(scHide != null)
            scHide.SetCard(card, info);
    }

    public void Set_Level(int level)
    {
        // Level 57 gives one 7 and ten 5; level 7 gives ten 0, so the tens group is hidden and the
        // ones digit moves to the center slot.
        int oneLevel = level % 10;
        int tenLevel = level / 10;

        NGUITools.SetActive(goLevelTen, tenLevel >= 1);
        goLevelOne.transform.parent = tenLevel >= 1 ? tfLevelOne : tfLevelCenter;
        goLevelOne.transform.localPosition = Vector3.zero;

        // Assumes at least 10 renderers per digit array; at level 100 or above no tens digit
        // matches.
        for(int i = 0; i< 10; i++)
        {
            NGUITools.SetActive(mrLevelOne[i].gameObject, false);
            NGUITools.SetActive(mrLevelTen[i].gameObject, false);
            if (i == oneLevel)      NGUITools.SetActive(mrLevelOne[i].gameObject, true);
            if (i == tenLevel)      NGUITools.SetActive(mrLevelTen[i].gameObject, true);
        }

        if (scHide != null)
            scHide.Set_Level(level);
    }    

    /// <summary>
    /// Any other army type falls back to index 0, the Foot slot.
    /// </summary>
    int GetArmyType(ArmyType type)
    {
        if (type == ArmyType.Foot)
            return 0;

        else if (type == ArmyType.Horse)
            return 1;

        else if (type == ArmyType.Archer)
            return 2;

        else if (type == ArmyType.Cannon)
            return 3;

        return 0;
    }   

    public void Set_Death()
    {
        SetHide = false;
        NGUITools.SetActive(tfDeathModel.gameObject, true);
    }

    public void Set_Revive()
    {
        SetHide = false;
        NGUITools.SetActive(tfDeathModel.gameObject, false);
        // Resets the tint to white, which also clears any Set_Mezz color.
        mrImage.material.SetColor("_Color", Color.white);
    }

    public void SetBossBattle(bool isStart)
    {
        // At boss start the model goes under the card at its origin; otherwise it returns beside
        // the card at zero height rather than the 0.3 used in SetCard.
        tfDeathModel.parent = isStart ? transform : transform.parent;
        tfDeathModel.localPosition = Vector3.zero;
    }

    public void Set_Mezz(int mezzType)
    {
        // Mezz types other than 1 and 2, including 0, restore the white tint.
        Color c = Color.white;
        if (mezzType == 1) c = MEZZ_COLOR;
        else if (mezzType == 2) c = MEZZ_COLOR_2;

        mrImage.material.SetColor("_Color", c);
    }
}
