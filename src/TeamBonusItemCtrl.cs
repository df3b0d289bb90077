/*
 * Holds one team bonus entry and shows it as a clickable icon: showTeamAddItem instantiates the
 * item, raises its depth and places it, Init sets the name and fades in the icon, and a click
 * clears the info anchor and opens the BonusInfoItemCtrl popup with the same data.
 */
using UnityEngine;

public class TeamBonusItemData
{
    public int id;
    public string name;
    public string textureName;

    /// <summary>
    /// Team stats shown as percentages by the info popup; subCd is shown with a minus sign.
    /// </summary>
    public int hp;
    public int force;
    public int intell;
    public float subCd;

    public ArmyAttriModel armyAddition;

    public TeamBonusItemData(int id, string _name, string _texName, ArmyAttriModel armyAddition,int hp, int force, int intell,float subCd)
    {
        this.id = id;
        this.name = _name;
        this.textureName = _texName;

        this.hp = hp;
        this.force = force;
        this.intell = intell;
        this.subCd = subCd;

        this.armyAddition = armyAddition;
    }
}

public class TeamBonusItemCtrl : MonoBehaviour
{
    public UITexture mark;
    public UILabel name;
    public GameObject info;

    private TeamBonusItemData _data;

    // Use this for initialization
    void Start()
    {

    }

    void Init(TeamBonusItemData data)
    {
        _data = data;
        name.text = data.name;
        TextureLoader.BeginLoad(mark.gameObject,
            "TeamBonus/" + data.textureName,
            (StTxtResponse rst) =>
            {
                if (rst.gameObject != null)
                {
                    TweenAlpha.Begin(rst.gameObject, 0, 0);
                    // The icon starts fully transparent and fades in over 0.4 seconds once its
                    // texture loads.
                    TweenAlpha.Begin(rst.gameObject, 0.4f, 1);
                }
            });

    }

    #region Create Item
    //显示战术加成的静态方法
    public static TeamBonusItemCtrl showTeamAddItem(TeamBonusItemData data, Transform parent,int addDepth)
    {
        GameObject prefab = Instantiate(Resources.Load("BattlePrefabs/TeamBonusPre/TeamBonusItem")) as GameObject;
        Transform goTrans = prefab.transform;
        goTrans.parent = parent;
        Common.AddDepthOfChilds(prefab,addDepth);
        // The z offset matches the depth added, e.g. addDepth 10 places the item at z = -10.
        goTrans.localPosition = new Vector3(0, 0, -addDepth);
        goTrans.localScale = Vector3.one;
        TeamBonusItemCtrl ctrl = prefab.GetComponent<TeamBonusItemCtrl>();
        ctrl.Init(data);
        return ctrl;
    }
    #endregion

    void OnClickTeamBtn()
    {
        Common.ClearAllOldContents(info.transform);

        // The popup gets 140 added to its child depths so it draws above the item.
        BonusInfoItemCtrl.showTeamInfoItem(_data, info.transform,140);
    }

    public void ClearInfo()
    {
        Common.ClearAllOldContents(info.transform);
    }
}
