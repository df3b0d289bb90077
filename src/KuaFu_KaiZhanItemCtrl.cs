/*
 * Builds and animates the player and opponent entries of a cross-server battle screen, along with
 * one rank-list row and champion data holders. KuaFu_KaiZhanItemCtrl.show loads a self or enemy
 * prefab, and init fills the labels, mirrors the portrait for some face ids and creates card-group
 * child items. Enemy entries sit in a rotating stack, and the index _allItemCount-1 is the front
 * slot. A horizontal drag beyond dragInterToMove, or a press released without a drag, calls
 * ChangeRoleOrGroup. That method either cycles the self card stack locally or asks the parent
 * controller to change enemy. SwithStatus advances one enemy entry and then re-filters the self
 * groups by the numbers the parent allows.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class KuaFu_KaiZhanItemCtrl : MonoBehaviour {

    public UILabel playerLv;
    public UILabel playerName;
    public UILabel serverName;
    public UILabel rankInfo;
    public UILabel victoryCount;
    public UILabel starCount;
    public UILabel totalTime;
    public UISprite isRankUp;
    public UISprite[] battleRecordSprites;
    public GameObject bottomInfo;
    public UIGrid cardsItemAnchor;
    public GameObject person;
	

    public GameObject contentForNomal;
    public GameObject contentForMrt;
    public UILabel bestScoreTitle;
    public UILabel curScoreTitle;
    public UILabel championLabel;

    public UILabel vicCount_mrtCur;
    public UILabel starCount_mrtCur;
    public UILabel totalTime_mrtCur;

    public UILabel vicCount_mrtBest;
    public UILabel starCount_mrtBest;
    public UILabel totalTime_mrtBest;
    

    /// <summary>
    /// Horizontal distance in screen pixels that the pointer must move from pressPos to count as a
    /// drag; with 30, x must leave the range pressPos.x-30 to pressPos.x+30.
    /// </summary>
    public float dragInterToMove = 30f;
    /// <summary>
    /// Number of enemy entries in the rotation; the entry whose index equals this minus one is the
    /// front one and shows bottomInfo.
    /// </summary>
    int _allItemCount;
    KuaFu_KaiZhanCardItemCtrl _cardsItemCtrl_Enemy;
    /// <summary>
    /// Subset of _allCardsItemCtrl_Self that currently holds an allowed group, rebuilt on each
    /// RefreshSelfGroupWhenChangeEnemy.
    /// </summary>
    List<KuaFu_KaiZhanCardItemCtrl> _usedCardsItemCtrl_Self = new List<KuaFu_KaiZhanCardItemCtrl>();
    List<KuaFu_KaiZhanCardItemCtrl> _allCardsItemCtrl_Self = new List<KuaFu_KaiZhanCardItemCtrl>();
    KuaFu_KaiZhanCtrl _parentctrl;
    KF_KZItemData _currData;

    /// <summary>
    /// Set when a drag has fired, so the following release is not treated as a click as well.
    /// </summary>
    bool _dragged = false;
    bool _isPressed = false;
    Vector3 pressPos;
    // Use this for initialization
    void Start()
    {
	
	}
	
	// Update is called once per frame
	void Update () {
	   
	}

    

    /// <summary>
    /// Loads the self or enemy prefab, parents it under anchor with unit scale, and hands the data
    /// to init; the returned controller is the prefab's own component.
    /// </summary>
    public static KuaFu_KaiZhanItemCtrl show(KuaFu_KaiZhanCtrl parentctrl, Transform anchor, KF_KZItemData data, int allItemCount = 1)
    {
        string path = data.isEnemy ? "ScenePrefabs/KuaFu/kuaFu_KaiZhanItem_Enemy" : "ScenePrefabs/KuaFu/kuaFu_KaiZhanItem_Self";
        GameObject obj = Instantiate (Resources.Load(path)) as GameObject;
		Transform t = obj.transform;
		t.parent = anchor;
		t.localPosition = Vector3.one;
		t.localScale = Vector3.one;
        KuaFu_KaiZhanItemCtrl ctrl = obj.GetComponent<KuaFu_KaiZhanItemCtrl>();
        ctrl.init(parentctrl, data, allItemCount);
		return ctrl;
    }


    /// <summary>
    /// The casts below need data's runtime type to match isEnemy (KF_KZItemData_Enemy or
    /// KF_KZItemData_Self); otherwise they throw InvalidCastException.
    /// </summary>
    void init(KuaFu_KaiZhanCtrl parentctrl, KF_KZItemData data, int allItemCount)
    {
        _parentctrl = parentctrl;
        _currData = data;
        _allItemCount = allItemCount;
        KuaFuFaceData faceData = data.faceData;

        // Must run after _currData is assigned, because setDifferentInfo reads it.
        setDifferentInfo();

        playerLv.text = faceData.level.ToString();
        playerName.text = faceData.name.ToString();
        serverName.text = faceData.severName;
        
        TextureLoader.BeginLoad(person, "Persons/king_p_" + faceData.faceId + ".png");
        if (data.isEnemy) //if is enemy
        {
            KF_KZItemData_Enemy enemyData = (KF_KZItemData_Enemy)data;
            // Stack position by index; with 3 entries, index 2 (front) gets x -33, index 0 gets 60
            // and index 1 gets -100.
            int pos = enemyData.currIndex == _allItemCount - 1 ? -33 : enemyData.currIndex % 2 == 0 ? 60 : -100;
            transform.localPosition = new Vector3(pos, 0, 0);
            // battleRecord is comma-separated: "1" shows kf_promoted, "0" shows kf_dead, and any
            // other or missing entry shows none; "1,0" with three sprites gives promoted, dead,
            // none.
            string[] brs = enemyData.battleRecord.Split(',');
            for (int i = 0; i < battleRecordSprites.Length; i++)
            {
                string status = "none";
                if (brs.Length > i)
                {
                    status = brs[i] == "1" ? "kf_promoted" : brs[i] == "0" ? "kf_dead" : "none";
                }
                battleRecordSprites[i].spriteName = status;
            }
            // For enemies, face ids 3 and 4 are mirrored by a 180° Y rotation; the self branch
            // uses ids 1, 2, 5 and 6 instead.
            int[] right_pid_arr  = new int[]{3,4};
            int len = right_pid_arr.Length;
            for (int i = 0; i < len; i++) {
                if(faceData.faceId == right_pid_arr[i]) {
                    Vector3 currEulerAngles = person.transform.localEulerAngles;
                    currEulerAngles.y = 180;
                    person.transform.localEulerAngles = currEulerAngles;
                    break;
                }
            }
           
            // Depth offset grows with index (index 0 adds 10, index 2 adds 30), so the front entry
            // draws above the others.
            int addDepth = (enemyData.currIndex + 1) * 10;
            Common.AddDepthOfChilds(gameObject, addDepth);

            if (enemyData.group != null)
            {
                KuaFu_KaiZhanCardItemCtrl cic = KuaFu_KaiZhanCardItemCtrl.show(cardsItemAnchor.transform, enemyData.group, true, addDepth, enemyData.currIndex, 1f);
                _cardsItemCtrl_Enemy = cic;
            }


            // Entries not at the front hide bottomInfo, and their card item is refreshed with 0
            // instead of the front value.
            if (enemyData.currIndex != _allItemCount-1)
            {
                bottomInfo.SetActive(false);
                if(_cardsItemCtrl_Enemy != null)
                {
                    _cardsItemCtrl_Enemy.RefreshUI(0, null, true);
                }
            }



        }
        else
        {
            //self only deal cards
            KF_KZItemData_Self selfData = (KF_KZItemData_Self)data;
            
            int[] right_pid_arr  = new int[]{1,2,5,6};
            int len = right_pid_arr.Length;
            for (int i = 0; i < len; i++) {
                if(faceData.faceId == right_pid_arr[i]) {
                    Vector3 currEulerAngles = person.transform.localEulerAngles;
                    currEulerAngles.y = 180;
                    person.transform.localEulerAngles = currEulerAngles;
                    break;
                }
            }
            Transform right = cardsItemAnchor.transform;
            Common.AddDepthOfChilds(gameObject, 10);
            for (int i = 0; i < selfData.group.Count; i++)
            {
                // Both values come from the group's num; for num 2 they are 30 and 1.
                int pos =  50 - selfData.group[i].num*10;
                int depth = selfData.group[i].num-1;
                KuaFu_KaiZhanCardItemCtrl cic = KuaFu_KaiZhanCardItemCtrl.show(right, selfData.group[i], selfData.isEnemy, pos, depth,1f);
                _allCardsItemCtrl_Self.Add(cic);
            }
            // Initial placement of the self cards is done here, not in the loop above.
            RefreshSelfGroupWhenChangeEnemy();
        }
    }
    /// <summary>
    /// Fills either the normal labels or the Mrt labels depending on isMrt; in Mrt mode enemies
    /// only get the champion title, while self gets current and best scores.
    /// </summary>
    void setDifferentInfo()
    {
        KuaFuFaceData faceData = _currData.faceData;
        if (!_currData.isMrt)
        {
            // The localized rank text carries a "#" placeholder that is replaced by GroupRank.
            rankInfo.text = Strings.KF_GroupRank._(true).Replace("#", _currData.GroupRank.ToString());
            victoryCount.text = faceData.victoryTime.ToString();
            starCount.text = faceData.starCount.ToString();
            totalTime.text = faceData.totalTime.ToString();

            // A missing rank-up shows the arrow in red and turned 180° around Z.
            if (!_currData.isRankUp)
            {
                isRankUp.color = Color.red;
                isRankUp.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
            }
        }
        else
        {
            contentForMrt.SetActive(true);
            contentForNomal.SetActive(false);
            if (!_currData.isEnemy)
            {
                bestScoreTitle.text = Strings.BestScore._(true);
                curScoreTitle.text = Strings.CurrScore._(true);

                KF_KZItemData_Self myData = (KF_KZItemData_Self)_currData;
                vicCount_mrtCur.text = faceData.victoryTime.ToString();
                starCount_mrtCur.text = faceData.starCount.ToString();
                totalTime_mrtCur.text = faceData.totalTime.ToString();

                vicCount_mrtBest.text = myData.bestScore_vicCount.ToString();
                starCount_mrtBest.text = myData.beseScore_starCount.ToString();
                totalTime_mrtBest.text = myData.bestScore_totalTime.ToString();
              
                
            }
            else
            {
                championLabel.text = Strings.Champion._(true);
            }
        }
    }

    public void OnClickChange()
    {
    }

    /// <summary>
    /// Self entries cycle their own card stack; an enemy entry asks the parent to change enemy,
    /// unless it is the only entry.
    /// </summary>
    void ChangeRoleOrGroup()
    {
        if (!_currData.isEnemy) //if it's self cards item
        {
            SwithSelfGroup();
        }
        else
        {
            if (_allItemCount <= 1)
            {
                return;
            }
            _parentctrl.ChangeEnemy();
        }
    }

    /// <summary>
    /// For each allowed num, in order, takes the first self group with that num not already taken,
    /// so a repeated num picks distinct groups. With nums [2,3] and groups numbered 1, 2, 3,
    /// usedList becomes the groups numbered 2 and 3. The card controls, sorted by CurItemIndex, get
    /// them in turn: the first gets 1 at x 60, the second 0.7 at x 30, and the rest are hidden.
    /// usedList never exceeds the control count, because both come from data.group.
    /// </summary>
    public void RefreshSelfGroupWhenChangeEnemy()
    {
        if (_currData.isEnemy)
        {
            return;
        }
        // Cleared first so that GetCurrSelfGroup and SwithSelfGroup see only the current
        // selection.
        _usedCardsItemCtrl_Self.Clear();
        List<int> nums = _parentctrl.GetGroupNumCanBeUsed();
        List<CardGroupModel> usedList = new List<CardGroupModel>();
        KF_KZItemData_Self data = (KF_KZItemData_Self)_currData;
        for (int i = 0; i < nums.Count; i++)
        {
            for (int j = 0; j < data.group.Count; j++)
            {
                CardGroupModel model = data.group[j];
                if (model.num == nums[i] && !usedList.Contains(model))
                {
                    usedList.Add(model);
                    break;
                }
            }
        }
        _allCardsItemCtrl_Self.Sort(sortAllItemCtrl);
        for (int i = 0; i < usedList.Count; i++)
        {
            _allCardsItemCtrl_Self[i].RefreshUI(1 - i * 0.3f, usedList[i], false);
            _allCardsItemCtrl_Self[i].transform.localPosition = new Vector3(60 - i * 30, 0, 0);
            _usedCardsItemCtrl_Self.Add(_allCardsItemCtrl_Self[i]);
        }

        for (int i = usedList.Count; i < _allCardsItemCtrl_Self.Count; i++)
        {
            _allCardsItemCtrl_Self[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Ascending order by CurItemIndex for List.Sort.
    /// </summary>
    int sortAllItemCtrl(KuaFu_KaiZhanCardItemCtrl a, KuaFu_KaiZhanCardItemCtrl b)
    {
        return a.CurItemIndex < b.CurItemIndex ? -1 : (a.CurItemIndex > b.CurItemIndex ? 1 : 0);
    }
    /// <summary>
    /// Moves each used card one slot forward cyclically; with 3 cards, indices 0, 1, 2 become 2, 0,
    /// 1. The card that wraps to the back gets depth -(maxDepth+count), which is -23 for 3 cards,
    /// and each other card gets +10. currAddDepth keeps the running total.
    /// </summary>
    void SwithSelfGroup()
    {
        if (_usedCardsItemCtrl_Self == null)
            return;
        int count = _usedCardsItemCtrl_Self.Count;
        int maxDepth = (count - 1) * 10;
        for (int i = 0; i < count; i++)
        {
            KuaFu_KaiZhanCardItemCtrl ctrl = _usedCardsItemCtrl_Self[i];
            int nextIndex = ctrl.CurItemIndex;
            --nextIndex;
            if(nextIndex < 0)
                nextIndex = count-1;
            nextIndex = nextIndex % count;
            // The alpha (1 - 0.3·index) and x (60 - 30·index) match the layout set by
            // RefreshSelfGroupWhenChangeEnemy.
            TweenAlpha.Begin(ctrl.panel.gameObject, 0.5f, 1 - 0.3f * nextIndex);
            TweenPosition.Begin(ctrl.gameObject, 0.5f, new Vector3(60 - nextIndex * 30, 0, 0));
            int addDepth = nextIndex == count - 1 ? -maxDepth - count : 10;
            Common.AddDepthOfChilds(ctrl.gameObject, addDepth);
            ctrl.CurItemIndex = nextIndex;
            ctrl.currAddDepth += addDepth;
        }
    }
    /// <summary>
    /// Index 0 is the front card; returns null when no used card holds it, for example when no
    /// group was allowed.
    /// </summary>
    public CardGroupModel GetCurrSelfGroup()
    {
        for (int i = 0; i < _usedCardsItemCtrl_Self.Count; i++)
        {
            if (_usedCardsItemCtrl_Self[i].CurItemIndex == 0)
                return _usedCardsItemCtrl_Self[i].GetCurGroup;
        }
        return null;
    }
    /// <summary>
    /// Enemy-only: the cast throws for a self entry. It advances the index with wrap-around: with 3
    /// entries, 2 becomes 0 and 0 becomes 1. An _allItemCount of 0 makes the modulo throw
    /// DivideByZeroException.
    /// </summary>
    public void SwithStatus()
    {
        KF_KZItemData_Enemy enemyData = (KF_KZItemData_Enemy)_currData;
        int curIndex = enemyData.currIndex;
        int nextIndex = ++curIndex % _allItemCount;
        int maxDepth = (_allItemCount - 1) * 10;
        if(_cardsItemCtrl_Enemy != null)
        {
            _cardsItemCtrl_Enemy.RefreshUI(nextIndex == _allItemCount - 1 ? 1 : 0, null, false);
        }
        // Alpha rises toward the front: with 3 entries, index 2 gets 1, index 1 gets 0.7 and index
        // 0 gets 0.4.
        TweenAlpha.Begin(gameObject, 0.5f, 1 - 0.3f * (_allItemCount - 1 - nextIndex));
        int pos = nextIndex == _allItemCount - 1 ? -33 : nextIndex % 2 == 0 ? 60 : -100;
        TweenPosition.Begin(gameObject, 0.5f, new Vector3((float)pos, 0, 0));
        // An entry wrapping to index 0 drops by maxDepth+count, which is 23 for 3 entries; the
        // others rise by 10, which keeps the depth order of init.
        Common.AddDepthOfChilds(gameObject, nextIndex == 0 ? -maxDepth - _allItemCount : 10);
        if (nextIndex == _allItemCount - 1) {
            // The entry reaching the front becomes the parent's current enemy.
            _parentctrl.currEnemyData = enemyData;
            bottomInfo.SetActive (true);
		} else {
			bottomInfo.SetActive (false);
		}
        // Stored only after the tweens, which were computed from the old index.
        enemyData.currIndex = nextIndex;
        RefreshSelfGroupWhenChangeEnemy();
    }

    /// <summary>
    /// Only horizontal movement counts. Clearing _isPressed makes one press trigger at most one
    /// change.
    /// </summary>
    void OnDrag()
    {
        if (!_isPressed)
        {
            return;
        }
        Vector3 currPos = Input.mousePosition;
        if (currPos.x > pressPos.x + dragInterToMove || currPos.x < pressPos.x - dragInterToMove)
        {
            ChangeRoleOrGroup();
            _isPressed = false;
            _dragged = true;
        }
    }

    /// <summary>
    /// A release without a drag acts as a click. _dragged is cleared at the end of both press and
    /// release, after the release has already checked it.
    /// </summary>
    void OnPress(bool isPress)
    {
        if (isPress)
        {
            _isPressed = true;
            pressPos = Input.mousePosition;
        }
        else
        {
            _isPressed = false;
            if (!_dragged)
            {
                OnMouseUped();
            }
        }
        _dragged = false;
    }

    void OnMouseUped()
    {
        ChangeRoleOrGroup();
    }

}

public class KuaFuMRTBAttleRankData
{
    /// <summary>
    /// Shown as the rank number and used in the object name.
    /// </summary>
    public int id;
    public KuaFuFaceData face;
    public int boxCount;

    public KuaFuMRTBAttleRankData(int id, KuaFuFaceData faceData, int boxCount)
    {
        this.id = id;
        this.face = faceData;
        this.boxCount = boxCount;
    }
}
public class KuaFu_MRTBattleRankItemCtrl : MonoBehaviour
{

    public UILabel victoryCountLabel;
    public UILabel starCountLabel;
    public UILabel totalTimeLabel;
    public UILabel boxCount;
    public UILabel rankLabel;
    public GameObject faceAnchor;
    public UISprite b1;
    public UISprite b2;
    public UISprite b3;

    KuaFuFaceCtrl _faceCtrl;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// The name pads id to four digits (id 7 gives "item0007"), so text order matches numeric order
    /// for ids up to 9999. Children get +40 depth.
    /// </summary>
    public static GameObject Show(Transform anchor,KuaFuMRTBAttleRankData data,bool isJueSai)
    {
        GameObject obj = Instantiate(Resources.Load("ScenePrefabs/KuaFu/kuafu_mrtRankitem")) as GameObject;
        Transform t = obj.transform;
        t.parent = anchor.transform;
        t.localPosition = Vector3.zero;
        t.localScale = Vector3.one;
        obj.name = "item" + data.id.ToString("#0000");
        Common.AddDepthOfChilds(obj, 40);
        KuaFu_MRTBattleRankItemCtrl ctrl = obj.GetComponent<KuaFu_MRTBattleRankItemCtrl>();
        ctrl.Init(data);
        return obj;
    }

    /// <summary>
    /// With isRefresh and an existing face control, that control is reused; otherwise a new face
    /// object is created under faceAnchor.
    /// </summary>
    public void Init(KuaFuMRTBAttleRankData data,bool isRefresh = false)
    {
        KuaFuFaceData faceData = data.face;
        // The player's own group is highlighted by tinting all three sprites the same gold-like
        // color.
        if (faceData.gpId == faceData.selfGpId)
        {
            Color c = new Color(1f, 0.8039216f, 0.29411766f, 1f);
            b1.color = c;
            b2.color = c;
            b3.color = c;
        }
        victoryCountLabel.text = faceData.victoryTime.ToString();
        starCountLabel.text = faceData.starCount.ToString();
        totalTimeLabel.text = faceData.totalTime.ToString();
        rankLabel.text = data.id.ToString();
        // The box count gets an "X" prefix, so 3 shows as "X3".
        boxCount.text = "X"+data.boxCount.ToString();
        if (isRefresh && _faceCtrl != null)
        {
            _faceCtrl.InitInfo(faceData,"3DUI",false);
        }
        else
        {
            GameObject obj = KuaFuFaceCtrl.Show(faceAnchor, 1f, 45, faceData, "3DUI");
            _faceCtrl = obj.GetComponent<KuaFuFaceCtrl>();
        }
    }
}


//跨服陷阱战 冠军
public class KFMRTChampionBaseData
{
    public KuaFuFaceData faceData;
    public string title;
    public bool isCurChampion;
    public string notice;

    public int crossId;

    public int beiMobaiCount;  //被膜拜次数
    public int beiTiaozhanCount; //被挑战次数
    /// <summary>
    /// Empty constructor; the subclasses assign every field themselves.
    /// </summary>
    public KFMRTChampionBaseData()
    {

    }
}

public class KFMRTChampionOhter : KFMRTChampionBaseData
{
    /// <summary>
    /// Card groups of a non-current champion; isCurChampion is always false for this type.
    /// </summary>
    public Dictionary<int, CardGroupModel> cardDic;
    public KFMRTChampionOhter(int crossId, KuaFuFaceData faceData, string title, Dictionary<int, CardGroupModel> cardDic,string notice,
         int beiMobaiCount,int beiTiaozhanCount)
    {
        this.faceData = faceData;
        this.title = title;
        this.isCurChampion = false;
        this.cardDic = cardDic;
        this.notice = notice;
        this.crossId = crossId;
        this.beiMobaiCount = beiMobaiCount;
        this.beiTiaozhanCount = beiTiaozhanCount;

    }

}
public class KFMRTChampionCurrent : KFMRTChampionBaseData
{
    /// <summary>
    /// Extra state of the current champion; the constructor sets isCurChampion to true, and the box
    /// count and text fields default to 0 and "".
    /// </summary>
    public int guanjunGetBoxCount;
    public string guanjunGetBoxDest;
    public AwardData cost;
    public int boxCount;
    public int leftFreeTime;
    public bool hasCards;
    public bool isOver;
    public KFMRTChampionCurrent(int crossId, KuaFuFaceData faceData, string title,AwardData cost, int boxCount,int leftFreeTime,bool hasCards,bool isOver,string notice,
        int beiMobaiCount, int beiTiaozhanCount,int guanjunGetBoxCount=0,string guanjunGetBoxDest="")
    {
        this.faceData = faceData;
        this.title = title;
        this.isCurChampion = true;
        this.cost = cost;
        this.boxCount = boxCount;
        this.leftFreeTime = leftFreeTime;
        this.hasCards = hasCards;
        this.isOver = isOver;
        this.notice = notice;
        this.guanjunGetBoxCount = guanjunGetBoxCount;
        this.guanjunGetBoxDest = guanjunGetBoxDest;
        this.crossId = crossId;

        this.beiMobaiCount = beiMobaiCount;
        this.beiTiaozhanCount = beiTiaozhanCount;
    }
}
