/*
 * Builds an option panel of checkboxes for static bool flags, reading and writing each flag by its
 * field name through reflection. InitPanel destroys the earlier checkboxes, resets the row
 * counter, shows the "bg" child and stacks one checkbox for each of six flags. Every
 * BattleOptionCheckBox reports a toggle back through OnParamChanged, which writes the static
 * field, so the change reaches all code that reads these flags. ShowOrHide flips the visibility of
 * every child together.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using BattleLogic;

/// <summary>
/// 布阵GUI
/// </summary>
public class BattleOption : MonoBehaviour
{
    private static BattleOption _instance;

    public static BattleOption GetInstance()
    {
        return _instance;
    }

    public bool IsCreateOptionPanel = false;

    public GameObject PrefabOptionCheckBox;
    //战斗中参数
    public static bool NeedOutOfOrderWhenAtk = false;
    public static bool NeedPauseFormCountDown = false;

    private List<GameObject> checkBoxs = new List<GameObject>();

    //编辑阵型中参数
    public static bool NeedShowAtkEffect = true;
    public static bool NeedIssueSkill = true;
    public static bool NeedShowSkillBar = true;
    public static bool NeedShowTips = true;
    public static int FormCountDown = 30;
    public static int EndlessNewCountDown = 3;

    private int _countItemNow = 0;

    private float _scale = 0.7f;
    private float _spaceY = -45;

    private bool _isShow = true;//breif 是否显示GUI布阵选项

    void Start()
    {

    }

    public void InitPanel()
    {
        // Clearing the old checkboxes and resetting _countItemNow lets InitPanel be called again
        // without piling up rows or shifting their positions.
        for (int i = 0; i < checkBoxs.Count; i++)
        {
            Destroy(checkBoxs[i]);
        }
        checkBoxs.Clear();
        _countItemNow = 0;

        transform.FindChild("bg").gameObject.SetActive(true);

        CreateOptionCheckBox("NeedOutOfOrderWhenAtk");
        CreateOptionCheckBox("NeedShowAtkEffect");
        CreateOptionCheckBox("NeedIssueSkill");
        CreateOptionCheckBox("NeedShowSkillBar");
        CreateOptionCheckBox("NeedShowTips");
        CreateOptionCheckBox("NeedPauseFormCountDown");
        _isShow = true;
    }

    private void CreateOptionCheckBox(string sParamName)
    {
        // Only public static bool fields work here. GetValue(null) reads a static field; an
        // unknown name leaves GetField null and the call throws, and an int field such as
        // FormCountDown fails the cast.
        object objVal = GetType().GetField(sParamName).GetValue(null);
        bool bDefaultVal = (bool)objVal;

        GameObject go = null;
        go = Instantiate(PrefabOptionCheckBox) as GameObject;
        Transform trsf = go.transform;
        trsf.parent = transform;
        trsf.localScale = new Vector3(_scale, _scale, 1);
        // Rows step down by _spaceY * _scale = -45 * 0.7 = -31.5, so the third checkbox
        // (_countItemNow 2) sits at y = -63.
        trsf.localPosition = new Vector3(0, _spaceY * _scale * _countItemNow, 0);

        checkBoxs.Add(go);

        BattleOptionCheckBox ctrl = go.GetComponent<BattleOptionCheckBox>();
        // The field name is passed twice, as the key for OnParamChanged and as the label text.
        ctrl.InitCheckBox(this, bDefaultVal, sParamName, sParamName);
        _countItemNow++;
    }

    public void OnParamChanged(string sParamName, bool isActive)
    {
        // An unknown name is ignored instead of throwing; SetValue(null, …) writes the static
        // field.
        FieldInfo fieldInfo = GetType().GetField(sParamName);
        if (fieldInfo != null)
        {
            fieldInfo.SetValue(null, isActive);
        }
    }

    //切换战斗布阵的GUI
    public void OnClick()
    {
    }

    public void ShowOrHide()
    {
        // Toggles every child, including "bg" and all the checkboxes.
        _isShow = !_isShow;
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(_isShow);
        }
    }
}
