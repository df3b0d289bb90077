/*
 * Runs the pre-battle formation step. It builds a 5×3 grid of collider cells for each faction,
 * reveals them row by row, and while subscribed to finger events lets the player pick a Red card
 * and move it to another cell, swapping with any card already there. Cells live in _dicForms,
 * indexed [column,row] per faction. Each cell's FormationColliderCtrl records which card stands on
 * it, and the card model's FormPos is kept in step. CreateFormCoordinate must run before
 * ShowForms, SetFormOriginArmy or GetForm. StartFormation subscribes the gesture handlers, and
 * FinishFormation unsubscribes them and fades the cells out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BattleLogic;


public class FormationGestureDelegate : MonoBehaviour
{
    public BattleFieldUIController _uiCtrl;
    public delegate void OnCollideFormSuccess(GameObject go);
    /// <summary>
    /// Static event raised in CheckChangeArmyPos with the destination cell, before the move is
    /// applied.
    /// </summary>
    public static OnCollideFormSuccess onCollideFormSucces;

    public KGameCamera CameraCtrl;

    public GameObject PrefabFormationCollider;

    private GameObject _goFormParent;

    public bool hasChange;

    #region 动画参数

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it refers to the last instance that woke.
    /// </summary>
    private static FormationGestureDelegate _inst;
    public static FormationGestureDelegate inst
    {
        get
        {
            return _inst;
        }
    }

    #endregion

    /// <summary>
    /// Each faction's array is [5,3]: the first index is the column from 0 to 4, and the second is
    /// the row from 0 to 2.
    /// </summary>
    private Dictionary<CardFaction, GameObject[,]> _dicForms = new Dictionary<CardFaction, GameObject[,]>();

    public float DurationDown;
    public Vector3 OffsetDown;
    public float FirstRowInterval;
    public float OhterRowsInterval;

    public float scaleRatio = 1f;

    #region

    void Awake()
    {
        _inst = this;
        // Every cell is parented here, so DestroyFormation can walk the children and OnDestroy can
        // remove them all at once.
        _goFormParent =  new GameObject("formationColliderParent");

        _dicForms.Add(CardFaction.Red, new GameObject[5, 3]);
        _dicForms.Add(CardFaction.Blue, new GameObject[5, 3]);
    }

    void OnDestroy( )
    {
        _inst = null;
        // The gesture events are static, so unsubscribing here stops them from calling into a
        // destroyed instance if FinishFormation never ran.
        UnResgisterGesture();
        Destroy(_goFormParent);
        _goFormParent = null;
    }

    public void ShowForms( )
    {
        ShowFormsByFaction(CardFaction.Red);
        ShowFormsByFaction(CardFaction.Blue);
    }
    private void SetCameraForForms( )
    {
        CameraCtrl.CanDragMove = true;
    }

    public void StartFormation( )
    {
        SetCameraForForms();
        // GuardJianGe battles subscribe no gesture handlers, so their grid cannot be rearranged;
        // FinishFormation skips the unsubscribe under the same test.
        if (LevelModel.CurrentLevel.battleType != LevelModel.BattleType.GuardJianGe)
        {
            ResgisterGesture();
        }
    }

    public void ShowFormsByFaction(CardFaction faction)
    {
        StartCoroutine(ShowFormCoordinate(faction));
    }

    public void FinishFormation( )
    {
        _uiCtrl.ShowFormationUI(false);
        _uiCtrl.ShowRetreatUI(true, true);

        if (LevelModel.CurrentLevel.battleType != LevelModel.BattleType.GuardJianGe)
        {
            UnResgisterGesture();
        }
        DestroyFormation();

        CameraCtrl.CanDragMove = true;
    }

    private void ResgisterGesture()
    {
        BattleFieldGestureBehaviour.onFingerDown += HandleBattleFieldGestureBehaviouronFingerDown;
        BattleFieldGestureBehaviour.onFingerUp += HandleBattleFieldGestureBehaviouronFingerUp;
        BattleFieldGestureBehaviour.onFingerDragMove += HandleBattleFieldGestureBehaviouronFingerDragMove;
    }

    private void UnResgisterGesture()
    {
        BattleFieldGestureBehaviour.onFingerDown -= HandleBattleFieldGestureBehaviouronFingerDown;
        BattleFieldGestureBehaviour.onFingerUp -= HandleBattleFieldGestureBehaviouronFingerUp;
        BattleFieldGestureBehaviour.onFingerDragMove -= HandleBattleFieldGestureBehaviouronFingerDragMove;
    }
    #endregion

    #region GestureEvent
    /// <summary>
    /// 计算阵型格子的坐标 创建阵型格子
    /// </summary>
    public void CreateFormCoordinate( )
    {
        CreateFormCorrdinateByFaction(CardFaction.Red);
        CreateFormCorrdinateByFaction(CardFaction.Blue);
    }

    private IEnumerator ShowFormCoordinate(CardFaction faction)
    {
        // Worked timing with FirstRowInterval 0.1 and OhterRowsInterval 0.3: row 0 appears one
        // cell at a time at 0, 0.1, … 0.4 s. Row 1 appears all at once at 0.8 s, and row 2 at 1.1
        // s. There is no wait after the last row.
        for (int j = 0; j < 3; j ++)
        {
            for (int i = 0; i < 5; i++)
            {
                GameObject goForm = GetForm(faction, i, j);
                if(goForm != null)
                {
                    goForm.SetActive(true);
                    Vector3 originPos = goForm.transform.position;
                    // The cell is pushed off by OffsetDown and then tweened back to its real spot
                    // over DurationDown.
                    goForm.transform.position = originPos + OffsetDown;


                    TweenPosition.Begin(goForm, DurationDown, originPos);

                    FormationColliderCtrl formCtrl = goForm.GetComponent<FormationColliderCtrl>();
                    formCtrl.ShowBorderAnim(true);
                    // Refreshes the halo from whatever Army the cell already holds, since cards
                    // may have been assigned while the cell was hidden.
                    formCtrl.ReShowArmyHalo();

                    if(j == 0)
                    {
                        yield return new WaitForSeconds(FirstRowInterval);
                    }
                }
                else
                {
                    Debug.LogError("error!! goForm = null！");
                }
            }

            if(j != 2)
            yield return new WaitForSeconds(OhterRowsInterval);
        }
    }

    private void DestroyFormation( ) 
    {
        // Removal is deferred through a fade tween or Unity's end-of-frame Destroy, so child
        // indices stay valid during this loop.
        int childCount = _goFormParent.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            Transform child = _goFormParent.transform.GetChild(i);
            child.GetComponent<FormationColliderCtrl>().DestroyFormAnim();
        }
    }

    private bool CheckHit(Camera camera3D, Vector2 fingerPos, string layerName, out RaycastHit outHit)
    {
        // In replay battles every hit test fails, so no finger gesture selects or moves anything.
        if (LevelModel.CurrentLevel.battleType == LevelModel.BattleType.Replay)
        {
            outHit = new RaycastHit();
            return false;
        }
        Ray ray = camera3D.ScreenPointToRay(new Vector3(fingerPos.x, fingerPos.y, 0));
        int layerMask = 1 << LayerMask.NameToLayer(layerName);

        if (Physics.Raycast(ray, out outHit, float.MaxValue, layerMask))
        {
            return true;
        }
        return false;
    }
    #endregion


    private void CreateFormCorrdinateByFaction(CardFaction faction)
    {
        for (int j = 0; j < 3; j ++)
        {
            for (int i = 0; i < 5; i ++)
            {
                Vector2 FormPos = new Vector2(i, j);

                GameObject goForm = GameObject.Instantiate(PrefabFormationCollider) as GameObject;

                goForm.transform.parent = _goFormParent.transform;

                goForm.SetActive(false);
                Vector3 pos = BattleCardModel.CoordinaryToPosition(FormPos, faction);
                // Only X and Z come from the coordinate mapping; every cell sits at a fixed height
                // of 0.5.
                goForm.transform.position = new Vector3(pos.x, 0.5f, pos.z);

                FormationColliderCtrl formCtrl = goForm.GetComponent<FormationColliderCtrl>();
                formCtrl.SetScale(scaleRatio);
                formCtrl.FormPos = FormPos;
                formCtrl.Faction = faction;

                SetForm(faction, i, j, goForm);

                if(faction == CardFaction.Blue)
                {
                    // Blue cells get no collider, so "DragCardCollider" raycasts can only ever
                    // land on Red cells.
                    goForm.collider.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// _hasMove is set by any drag and cleared on finger-up. _selectedArmy survives between taps,
    /// so a tap on a card followed by a tap on a cell also moves the card.
    /// </summary>
    private bool _hasMove;
    private GameObject _selectedArmy;
    private FormationColliderCtrl _lastFormHighlighted;
    private void HandleBattleFieldGestureBehaviouronFingerDown(int fingerIndex, Vector2 fingerPos)
    {
        // If a card is already selected and no drag happened, this tap is treated as choosing the
        // destination instead of a new selection.
        if (!_hasMove && _selectedArmy)
        {
            CheckChangeArmyPos(fingerPos);
            return;
        }

        RaycastHit hit;
        if (CheckHit(CameraCtrl.camera, fingerPos, "BattleCardCollider", out hit))
        {
            GameObject go = hit.transform.gameObject;
            BattleCardModel model = go.GetComponent<BattleCardModel>();
            // Only Red cards can be selected; camera dragging is switched off so the finger moves
            // the card rather than the view.
            if (model.Faction == CardFaction.Red)
            {
				CameraCtrl.CanDragMove = false;
                go.GetComponent<CardView>().ShowIndicator();

                _selectedArmy = go;
            }
        }
        else if (CheckHit(CameraCtrl.camera, fingerPos, "DragCardCollider", out hit))
        {
            // Touching an empty area of a cell only highlights it; nothing is selected.
            HighlightNewForm(hit.transform.gameObject);
			CameraCtrl.CanDragMove = false;
        }
    }

    private void HandleBattleFieldGestureBehaviouronFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
    {
        if (_hasMove)
        {
            // After a drag, lifting the finger commits the move to the cell under it, or to the
            // last highlighted cell.
            CheckChangeArmyPos(fingerPos);
        }
        
        if (_lastFormHighlighted != null)
        {
            _lastFormHighlighted.ShowBorderHightImmediately(false);
            _lastFormHighlighted = null;
        }
        _hasMove = false;
        CameraCtrl.CanDragMove = true;
    }

    private void HandleBattleFieldGestureBehaviouronFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
    {//移动中有2种情况

        _hasMove = true;
        RaycastHit hit;
        if (CheckHit(CameraCtrl.camera, fingerPos, "DragCardCollider", out hit))
        {
            GameObject formHit = hit.transform.gameObject;
            HighlightNewForm(formHit);

            if (_selectedArmy)
            {//已经选中一个武将，不再处理选择逻辑，进入移动处理逻辑，如果hit的合法，武将按照新的已经预瞄的目标移动
                FormationColliderCtrl formCtrlSelected = SearchFormContainsArmy(_selectedArmy);
                // While dragging over a cell other than the one the card stands on, the card's
                // model gets that cell as Target and is set to Idle. Its cell bookkeeping is not
                // touched until CheckChangeArmyPos.
                if (formCtrlSelected != null && formHit != formCtrlSelected.gameObject)
                {//switch ...
                    BattleCardModel model = _selectedArmy.GetComponent<BattleCardModel>();

					model.Target = formHit;
                    model.Action = ActionState.Idle;

                }
            }
        }
    }

    private void HighlightNewForm(GameObject form)
    {
        FormationColliderCtrl borderCurlAsit = form.GetComponent<FormationColliderCtrl>();
        // Nothing changes while the finger stays on the same cell; on a change, the new cell
        // lights up before the old one is turned off.
        if (_lastFormHighlighted != borderCurlAsit)
        { 
            borderCurlAsit.ShowBorderHightImmediately(true);
            
            if (_lastFormHighlighted != null)
            {
                _lastFormHighlighted.ShowBorderHightImmediately(false);
            }
            _lastFormHighlighted = borderCurlAsit;
        }
    }

    private void CheckChangeArmyPos(Vector2 fingerPos)
    {
        // The destination is the cell under the finger, or else the last highlighted cell. When
        // neither exists, nothing happens and the selection is kept.
        if (_selectedArmy)
        {
            GameObject goForm = null;
            RaycastHit hit;
            if (CheckHit(CameraCtrl.camera, fingerPos, "DragCardCollider", out hit))
            {
                goForm = hit.transform.gameObject;            

                // The previously highlighted cell is not switched off here; FingerUp clears only
                // the cell stored last.
                _lastFormHighlighted = goForm.GetComponent<FormationColliderCtrl>();
                _lastFormHighlighted.ShowBorderHightImmediately(true);
            }
            else if (_lastFormHighlighted != null)
            {
                goForm = _lastFormHighlighted.gameObject;
            }
            else
            {
                goForm = null;
            }

            if (goForm != null)
            {
                if(onCollideFormSucces != null)
                {
                    onCollideFormSucces (goForm);
                }

                Vector2 pos = goForm.GetComponent<FormationColliderCtrl>().FormPos;

                // The flag is cleared the first time the destination is anything other than column
                // 2, row 0. That first time, it shows guide step (20, 1) against the formation
                // UI's go button, and later moves skip it.
                if(_isFirstMoveToDestiBox)
                {
                    if(pos.x != 2 || pos.y != 0)
                    {
                        _isFirstMoveToDestiBox = false;
                        StoryGuideDialogCtrl.JudgeAndShowNext(20, 1, _uiCtrl.FormationUI.GetComponent<FormationUICtrl>().btnGo);
                    }
                }

                _selectedArmy.GetComponent<CardView>().HideIndicator();

                FormationColliderCtrl formCtrlLastHit = goForm.transform.GetComponent<FormationColliderCtrl>();
                // Dropping a card back on its own cell only hides the indicator and clears the
                // selection.
                if (formCtrlLastHit.Army != _selectedArmy)
                {
                    CardController cardCtrl = _selectedArmy.GetComponent<CardController>();
                    cardCtrl.MoveTo(goForm.transform.position);
                     
                    FormationColliderCtrl formCtrlSelect = SearchFormContainsArmy(_selectedArmy);
                    if (formCtrlSelect == null)
                    {
                        Debug.LogError("err! formCtrlSelected == null! return!");
                        return;
                    }

                    if (formCtrlLastHit.Army != null)
                    {
                        CardController cardCtrlAsit = formCtrlLastHit.Army.GetComponent<CardController>();
                        cardCtrlAsit.MoveTo(formCtrlSelect.transform.position);

                        formCtrlLastHit.Army.GetComponent<BattleCardModel>().FormPos = formCtrlSelect.FormPos;
                        // In this branch formCtrlSelect.Army is the selected card, so the two
                        // cards exchange FormPos before the cells exchange their Army references.
                        formCtrlSelect.Army.GetComponent<BattleCardModel>().FormPos = formCtrlLastHit.FormPos;


                        GameObject tempArmy = formCtrlSelect.Army;
                        formCtrlSelect.Army = formCtrlLastHit.Army;
                        formCtrlLastHit.Army = tempArmy;
                    }
                    else
                    {
                        _selectedArmy.GetComponent<BattleCardModel>().FormPos = formCtrlLastHit.FormPos;
                        // Setting Army through the property also updates each cell's halo: on for
                        // the new cell and off for the emptied one.
                        formCtrlLastHit.Army = _selectedArmy;
                        formCtrlSelect.Army = null;
                    }
                    // Set once any card has moved and never reset in this class.
                    hasChange = true;
                }

                _selectedArmy = null;
            }
        }
    }

    /// <summary>
    /// Scans the card's own faction grid for the cell whose Army is this card, returning null with
    /// an error log when none matches.
    /// </summary>
    private FormationColliderCtrl SearchFormContainsArmy(GameObject army)
    {
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                BattleCardModel model = army.GetComponent<BattleCardModel>();
                GameObject goForm = GetForm(model.Faction, i, j);
                FormationColliderCtrl formCtrl =  goForm.GetComponent<FormationColliderCtrl>();
                if (formCtrl.Army != null && formCtrl.Army == army)
                { 
                    return formCtrl;
                }
            }
        }

        Debug.LogError("search form error!");
        return null;
    }

    public void SetFormOriginArmy(GameObject army)
    {
        BattleCardModel model = army.GetComponent<BattleCardModel>();
        GameObject goForm = GetForm(model.Faction, (int)model.FormPos.x, (int)model.FormPos.y);
        if(goForm != null)
        {
            FormationColliderCtrl formCtrl = goForm.GetComponent<FormationColliderCtrl>();
            formCtrl.Army = army;
        }
    }

    private void SetForm(CardFaction faction, int formPosX, int formPosY, GameObject go)
    {
        _dicForms[faction][formPosX, formPosY] = go;
    }

    public GameObject GetForm(CardFaction faction, int formPosX, int formPosY)
    {
        // Out-of-range indices are clamped to 0 with an error log instead of throwing; for
        // example, (7,1) returns cell (0,1).
        if (formPosX < 0 || formPosX > 4)
        {
            formPosX = 0;
            Debug.LogError("error");
        }

        if (formPosY < 0 || formPosY > 2)
        {
            formPosY = 0;
            Debug.LogError("error！ 武将没有在阵型格子里面！");
        }
           
        return _dicForms[faction][formPosX, formPosY];
    }

    private bool _isFirstMoveToDestiBox  = true;

}
