/*
 * Lays out up to five cards of one card group on a grid of five columns by three rows, lets the
 * player drag them between cells, and saves the layout when the scene is about to return. The
 * static groupType and groupNum must be set before Start runs: Start picks the group from one of
 * three card systems, then InitUI draws the grid and InitCardPos places the cards. Pressing a card
 * raises its widget depth and clears its drag flag. Dragging sets the flag and makes the card
 * follow the pointer. Releasing after a drag snaps the card to the nearest cell, swaps with any
 * card already there, and writes the new cells into the group's pos array.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 调整卡牌位置
/// </summary>
public class FormationCtrl : MonoBehaviour
{
    public Transform lineParent;
    public GameObject cardAnchor;

    /// <summary>
    /// width is the length of each horizontal grid line and height the length of each vertical one.
    /// Five columns of 120 give 600 and three rows give 360, so the lines slightly overrun the
    /// cells.
    /// </summary>
    public float width = 603f;
    public float height = 361f;

    public UILabel frontTipLeft;
    public UILabel frontTipRight;
    public UILabel middleTipLeft;
    public UILabel middleTipRight;
    public UILabel backTipLeft;
    public UILabel backTipRight;
    public UILabel addMatrix;
    public GameObject zhenfa;
    /// <summary>
    /// groupType chooses which card system Start, CallMouseUp and OnWillReturnScene use; groupNum
    /// selects the group only for ShiLi and KuaFu, while Nomal takes the current card list.
    /// </summary>
    public static GroupModelType groupType;
    public static int groupNum;

    /// <summary>
    /// originPos is the centre of cell (0,0) in local coordinates; interX and interY are the
    /// distances between neighbouring cell centres.
    /// </summary>
    public Vector2 originPos = new Vector2(-246f, -80f);
    public float interX = 120f;
    public float interY = 120f;

    /// <summary>
    /// _group holds the layout for Nomal and KuaFu; for ShiLi the layout lives in
    /// _shiliGroup.groupNormal, so every branch must pick the matching one.
    /// </summary>
    private CardGroupModel _group;
    private ShiliGroupModel _shiliGroup;

    /// <summary>
    /// Holds the cards created by InitCardPos, so that GetCardByModel can find the card shown for a
    /// given model when two cards swap.
    /// </summary>
    private List<LoadSimpleCard> _listCards = new List<LoadSimpleCard>();
    /// <summary>
    /// Per card object, true once a drag event has arrived since the last press; CallMouseUp moves
    /// the card only when this is true.
    /// </summary>
    private Dictionary<GameObject, bool> _dicDrag = new Dictionary<GameObject, bool>();

    private void OnEnable()
    {
        // The handler unsubscribes itself only inside a save callback, just before
        // App.ReturnScene.
        SceneManager.onWillReturnScene += OnWillReturnScene;
    }

    private void OnDisable()
    {
        _dicDrag.Clear();
    }

    void Start()
    {
        if (groupType == GroupModelType.ShiLi)
        {
            _shiliGroup = ShiLiCardSystem.inst.GetGroupByNum(groupNum);
            InitUI(_shiliGroup.GetGroupName());
            InitCardPos(_shiliGroup.groupNormal);
        }
        else if (groupType == GroupModelType.Nomal)
        {
            _group = CardSystem.GetInstance().CurrentCardList;
            InitUI(_group.name);
            InitCardPos(_group);
        }
        else if (groupType == GroupModelType.KuaFu)
        {
            _group = KuaFuCardSystem.inst.GetGroupByNum(groupNum);
            InitUI(_group.name);
            InitCardPos(_group);
        }
    }

    /// <summary>
    /// Starts an asynchronous save of the group for the current type and returns false at once. The
    /// scene change happens later, in the save callback.
    /// </summary>
    private bool OnWillReturnScene()
    {
        if (groupType == GroupModelType.ShiLi)
        {
            ShiLiCardSystem.inst.SaveOwnCardList(_shiliGroup, () =>
            {
                SceneManager.onWillReturnScene -= OnWillReturnScene;
                App.ReturnScene();
            });
        }
        else if (groupType == GroupModelType.Nomal)
        {
            CardSystem.GetInstance().SaveOwnCardList(_group, string.Empty, () =>
            {
                SceneManager.onWillReturnScene -= OnWillReturnScene;
                App.ReturnScene();
            });
        }
        else if (groupType == GroupModelType.KuaFu)
        {
            KuaFuCardSystem.inst.SaveOwnCardList(_group, () =>
            {
                SceneManager.onWillReturnScene -= OnWillReturnScene;
                App.ReturnScene();
            }
            );
        }
        return false;
    }
    void Update()
    {

    }

    private void InitUI(string groupName)
    {
        for (int i = 0; i < 4; i++)
        {
            GameObject go = Instantiate(Resources.Load("ScenePrefabs/Formation/FormationLine")) as GameObject;
            Transform trans = go.transform;
            trans.parent = lineParent;
            trans.localScale = new Vector3(7f, width, 0);
            trans.localPosition = new Vector3(originPos.x - interX / 2, originPos.y - interY / 2 + i * interY, 0);
            trans.eulerAngles = new Vector3(0f, 0f, -90);
        }

        for (int i = 0; i < 6; i++)
        {
            GameObject go = Instantiate(Resources.Load("ScenePrefabs/Formation/FormationLine")) as GameObject;
            Transform trans = go.transform;
            trans.parent = lineParent;
            trans.localScale = new Vector3(7f, height, 0);
            trans.localPosition = new Vector3(originPos.x - interX / 2 + i * interX, originPos.y - interY / 2, 0);
        }
        // The localized title template has a "#" that is replaced by the group name.
        string title = Strings._(Strings.CardGroupForamtion).Replace("#", groupName);
        HeadFrameBehaviour.GetInstance().ShowTitle(title);
        frontTipLeft.text = Strings._(Strings.FormationFront);
        frontTipRight.text = Strings._(Strings.FormationFront);

        middleTipLeft.text = Strings._(Strings.FormationMiddle);
        middleTipRight.text = Strings._(Strings.FormationMiddle);

        backTipLeft.text = Strings._(Strings.FormationBack);
        backTipRight.text = Strings._(Strings.FormationBack);

        addMatrix.text = Strings._(Strings.FormationMatrix);
        // The formation object is hidden whenever VIP-related content is not to be shown.
        if (!Common.IsShowVipRelated())
        {
            zhenfa.SetActive(false);
        }
    }

    /// <summary>
    /// Reads slots 0 to 4 of the group's cm and pos arrays and skips empty slots. Each card is
    /// drawn from depth deep, the highest depth among this object's children, and gets its own
    /// depth-sorted UIPanel plus press and drag listeners.
    /// </summary>
    private void InitCardPos(CardGroupModel group)
    {
        _listCards.Clear();
        int deep = Common.GetMaxDepthOfChilds(this.gameObject);
        for (int i = 0; i < 5; i++)
        {
            CardModel cm = group.cm[i];

            if (cm != null)
            {
                Vector2 gridPos = group.pos[i];
                Vector3 pos = GridPosToTransformPos(gridPos);
                LoadSimpleCard loadedCard = LoadSimpleCard.ShowSimpleCard(group, cm, cardAnchor, pos, 0.6f, deep,true,true,true,"Default",false,true,true);
                _listCards.Add(loadedCard);
                loadedCard.gameObject.AddComponent<UIPanel>().sortByDepth = true;
                UIEventListener.Get(loadedCard.gameObject).onPress = OnPressCard;
                UIEventListener.Get(loadedCard.gameObject).onDrag = OnDragCard;
            }
        }
    }
    /// <summary>
    /// Compares card models by reference and returns null when no shown card has that model.
    /// </summary>
    private LoadSimpleCard GetCardByModel(CardModel cm)
    {
        for (int i = 0; i < _listCards.Count; i++)
        {
            if (_listCards[i].cm == cm)
            {
                return _listCards[i];
            }
        }
        return null;
    }
    /// <summary>
    /// Turns a cell index into a local position. For example, cell (2,1) gives (2*120 - 246, 1*120
    /// - 80, -5) = (-6, 40, -5). The z of -5 is fixed for every card.
    /// </summary>
    private Vector3 GridPosToTransformPos(Vector2 gridPos)
    {
        Vector3 pos = new Vector3(gridPos.x * interX + originPos.x, gridPos.y * interY + originPos.y, -5);
        return pos;
    }
    /// <summary>
    /// Rounds the offset from originPos to the nearest cell, then clamps it to columns 0–4 and rows
    /// 0–2. For example, (60, 90) gives 306/120 = 2.55, which rounds to 3, and 170/120 = 1.42,
    /// which rounds to 1, so the cell is (3,1). A drop far right at x = 500 gives 6, which is
    /// clamped to 4.
    /// </summary>
    private Vector2 GetNearestGridPos(Vector3 transformPos)
    {
        float deltaX = transformPos.x - originPos.x;
        float deltaY = transformPos.y - originPos.y;
        int i = Mathf.RoundToInt(deltaX / interX);
        int j = Mathf.RoundToInt(deltaY / interY);
        i = i < 0 ? 0 : (i > 4 ? 4 : i);
        j = j < 0 ? 0 : (j > 2 ? 2 : j);
        return new Vector2(i, j);
    }

    private void OnPressCard(GameObject go, bool isPressed)
    {
        if (isPressed)
        {
            CallMouseDown(go);
        }
        else
        {
            CallMouseUp(go);
        }
    }

    /// <summary>
    /// Lifts the card above the others while it is held, and resets the drag flag so that a plain
    /// tap does not move it.
    /// </summary>
    private void CallMouseDown(GameObject go)
    {
        UpDepth(go);
        _dicDrag[go] = false;
    }

    /// <summary>
    /// The depth is restored on every release, but the card moves only if a drag was recorded.
    /// </summary>
    private void CallMouseUp(GameObject go)
    {
        RestoreDepth(go);
        if (_dicDrag.ContainsKey(go) && _dicDrag[go])
        {
            // Clears ClickCardBehaviour.HasDrag one frame later, so the flag stays true for the
            // rest of this frame.
            StartCoroutine(OnCardMoveEnd(go));
            Vector2 gridPos = GetNearestGridPos(go.transform.localPosition);
            Vector3 dest = GridPosToTransformPos(gridPos);
            TweenPosition.Begin(go, 0.3f, dest);
            LoadSimpleCard card = go.GetComponent<LoadSimpleCard>();
            CardGroupModel cardList = null;
            if (groupType == GroupModelType.ShiLi)
            {
                cardList = _shiliGroup.groupNormal;
            }
            else if (groupType == GroupModelType.Nomal)
            {
                cardList = _group;
            }
            else if (groupType == GroupModelType.KuaFu)
            {
                cardList = _group;
            }
            // First looks for a card already in the target cell. If it is another card, that card
            // is tweened to the dragged card's old cell. The old cell is read with GetPosition
            // before the second loop overwrites it, so this order must be kept.
            for (int i = 0; i < 5; i++)
            {
                if (cardList.cm[i] != null && cardList.pos[i] == gridPos)
                {
                    if (cardList.cm[i] != card.cm)
                    {
                        // replace two position
                        Vector2 destGridPos = cardList.GetPosition(card.cm);

                        LoadSimpleCard anotherCard = GetCardByModel(cardList.cm[i]);
                        if (anotherCard != null)
                        {
                            TweenPosition.Begin(anotherCard.gameObject, 0.3f, GridPosToTransformPos(destGridPos));
                        }
                        else
                        {
                            Debug.LogError("err!　GetCardByModel(group.cm[i]) == null");
                        }
                        cardList.pos[i] = destGridPos;
                        break;
                    }
                    else
                    {
                        // When the card is dropped back into its own cell there is nothing to
                        // update; the tween started above just snaps it back.
                        return;
                    }
                }
            }

            // Writes the target cell into the dragged card's slot, completing the swap begun in
            // the first loop.
            for (int i = 0; i < 5; i++)
            {
                if (cardList.cm[i] != null && cardList.cm[i] == card.cm)
                {
                    cardList.pos[i] = gridPos;
                    break;
                }
            }
        }
        _dicDrag[go] = false;
    }

    /// <summary>
    /// Ignores delta. It converts the pointer's screen position, at the card's own screen depth,
    /// back to world space, so the card sits exactly under the pointer.
    /// </summary>
    private void OnDragCard(GameObject go, Vector2 delta)
    {
        OnCardDrag(go);
        _dicDrag[go] = true;
        Vector3 originInputPos = Input.mousePosition;
        Vector3 originWorldPos = Camera.main.WorldToScreenPoint(go.transform.position);
        Vector3 destWorldPos = Camera.main.ScreenToWorldPoint(new Vector3(originInputPos.x, originInputPos.y, originWorldPos.z));
        go.transform.position = destWorldPos;
    }

    private void UpDepth(GameObject go)
    {
        Common.AddDepthOfChilds(go, 10000);
    }
    private void RestoreDepth(GameObject go)
    {
        UIWidget[] childs = go.GetComponentsInChildren<UIWidget>(true);
        for (int i = 0; i < childs.Length; i++)
        {
            // Strips the 10001 that UpDepth added (10000 + 1): the -1 and the modulo give back the
            // depth before lifting.
            childs[i].depth = (childs[i].depth - 1) % 10000;
        }
    }
    /// <summary>
    /// Sets HasDrag while dragging; OnCardMoveEnd clears it a frame after release.
    /// </summary>
    private void OnCardDrag(GameObject go)
    {
        ClickCardBehaviour ctrl = go.GetComponent<ClickCardBehaviour>();
        if (ctrl != null)
        {
            ctrl.HasDrag = true;
        }
    }

    private IEnumerator OnCardMoveEnd(GameObject go)
    {
        yield return 0;
        ClickCardBehaviour clickCtrl = go.GetComponent<ClickCardBehaviour>();
        if (clickCtrl != null)
        {
            clickCtrl.HasDrag = false;
        }
    }

    /// <summary>
    /// The formation-matrix button only shows a "not open" message.
    /// </summary>
    private void OnClickAddMatrix()
    {
        AlertManager.ShowMini(Strings._(Strings.NoOpen));
    }
}
