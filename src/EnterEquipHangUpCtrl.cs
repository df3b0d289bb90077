/*
 * Shows the equipment hang-up entry button. Start decides its visibility by level and VIP checks,
 * sets a red point from the role's sParamRpHangup flag, and on the exact unlock level runs step 1
 * of guide 35. Clicking clears the red point and opens EquipHangUpCtrl only if the level check
 * passes.
 */
using UnityEngine;

/// <summary>
/// 进入装备挂机
/// </summary>
public class EnterEquipHangUpCtrl : MonoBehaviour 
{
    public UILabel title;
    public GameObject tipHangup;

    private RedPointDialogCtrl _hangUpRp;

	// Use this for initialization
    void Awake()
    {
        title.text = Strings._(Strings.EquipHangUp);
    }
	void Start () 
    {
        Init();
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    private void Init()
    {
        // When needOpenByLv reports false, visibility follows IsShowVipRelated; otherwise the
        // active state is left as it was.
        if (!LevelOpenSystem.needOpenByLv((int)LevelOpenSystem.LevelOpenKey.EquipHangUp))
        {
            if (!Common.IsShowVipRelated())
            {
                this.gameObject.SetActive(false);
            }
            else
            {
                this.gameObject.SetActive(true);
            }
        }
        TipRedPoint(RoleData.Own().sParamRpHangup == "1");

        if (RoleData.Own().Lv == LevelOpenSystem.openLv((int)LevelOpenSystem.LevelOpenKey.EquipHangUp))
        {
            StoryGuideDialogCtrl.JudgeAndShowNext(35, 1, this.gameObject);
        }
    }

    public void OnClickHangUp()
    {
        TipRedPoint(false);
        // The same check with the extra flag set decides whether the hang-up dialog opens.
        if (!LevelOpenSystem.needOpenByLv((int)LevelOpenSystem.LevelOpenKey.EquipHangUp, true))
        {
            return;
        }
        EquipHangUpCtrl.Show();
    }

    /// <summary>
    /// 小红点提示
    /// </summary>
    /// <param name="isShow"></param>
    public void TipRedPoint(bool isShow)
    {
        // A false value destroys the tracked red point and clears the reference, so repeated false
        // calls do nothing.
        if (isShow)
        {
            _hangUpRp = RedPointDialogCtrl.Show(this.tipHangup, 0, 200, depthInMaxPanelChilds:true, pivot: "Default");
        }
        else if (_hangUpRp != null)
        {
            _hangUpRp.DestoryGo();
            _hangUpRp = null;
        }
    }
}
