/*
 * Shows the card group saved for one GuardCardground.GuardType and lets the player swap it.
 * ShowGuardCard sets the type through initData before Start runs, and Start reads that type's
 * saved group number into old_num and draws the group. Picking a different group in the chooser
 * redraws the cards, and saveCardGroup stores the new group number through
 * GuardCardground.SetCuardCardGround.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuardCardCtrl : MonoBehaviour
{
    /// <summary>
    /// This field is static, so its value is shared by every instance and survives between panels.
    /// A type other than leitai or arena keeps whatever value the previous panel stored.
    /// </summary>
    private static int old_num = 0;

    public GameObject cardsAnchor;
    public GameObject chooseGroupAnchor;
    public UILabel btnChooseGroupLabel;
    public UILabel tip;

    private List<CardGroupModel> lstAllCardGroupModel;
    private int cardAddDepth;

    private CardGroupModel _oldGroup;
    private CardGroupModel _currGroup;

    private GuardCardground.GuardType _type;

    void Start()
    {
        cardAddDepth = Common.GetMaxDepthOfChilds(gameObject);

        tip.text = Strings._(Strings.GuardCardGroupTip, true);

        if (_type == GuardCardground.GuardType.leitai)
            old_num = RoleData.Own().leitaiNum;
        else if (_type == GuardCardground.GuardType.arena)
            old_num = RoleData.Own().arenaGuardNum;

        lstAllCardGroupModel = CardSystem.GetInstance().OwnCardLists;
        initGuardCards(old_num);
    }

    void Update()
    {

    }

    public static void ShowGuardCard(GuardCardground.GuardType type, Transform parent, int depteh)
    {
        GameObject _self = Instantiate(Resources.Load("ScenePrefabs/Jingji/GuardCard")) as GameObject;
        Transform t = _self.transform;
        t.parent = parent;
        t.localScale = Vector3.one;
        t.localPosition = Vector3.zero;
        Common.AddDepthOfChilds(_self, depteh);
        GuardCardCtrl ctrl = _self.GetComponent<GuardCardCtrl>();
        // initData has to run here, before the new object's Start, because Start picks the saved
        // group by _type.
        ctrl.initData(type);
    }

    private void initData(GuardCardground.GuardType type)
    {
        _type = type;
    }

    void ClearCardGround()
    {
        Common.ClearAllOldContents(cardsAnchor.transform, false, new string[0]);
    }

    void initGuardCards(int groupNum)
    {
        CardGroupModel group = CardSystem.GetInstance().GetCardListByGroupNum(groupNum);
        // Both fields start on the same group, so saveCardGroup sends nothing until a different
        // group is shown.
        _oldGroup = group;
        _currGroup = _oldGroup;
        List<CardModel> cards = group.GetCardModelList(true);
        Common.ClearAllOldContents(cardsAnchor.transform, false, new string[0]);
        LoadCardGrid.ShowGridCard(group, cards, cardsAnchor, 0.7f, cardAddDepth);
        btnChooseGroupLabel.text = group.name;
    }

    private void OnClickCardGroup()
    {
        List<CardGroupModel> lstGroup = new List<CardGroupModel>();
        lstGroup.AddRange(CardSystem.GetInstance().OwnCardLists);
        ChooseGroupBgCtrl.Show(lstGroup, chooseGroupAnchor.transform, 100, delegate (CardGroupModel data)
        {
            // Groups are compared by num, so choosing the group already shown changes nothing.
            if (data.num == _currGroup.num)
            {
                Debug.Log("当前已经是此卡组");
                return;
            }
            bool res = refreshCards(data);
            if (!res)
            {
                AlertManager.ShowMini(Strings._(Strings.CardGroupHasNoCards, true));
            }
        });
    }

    private bool refreshCards(CardGroupModel data)
    {
        // The method returns false for a null group or one with no cards. The shown cards and the
        // saved group then stay as they were, and the caller shows the no-cards message.
        if (data == null)
        {
            return false;
        }

        List<CardModel> cards = data.GetCardModelList(true);

        if (!data.HasAnyCard())
        {
            return false;
        }

        Common.ClearAllOldContents(cardsAnchor.transform, false, new string[0]);
        _currGroup = data;
        LoadCardGrid.ShowGridCard(data, cards, cardsAnchor, 0.7f, cardAddDepth);
        btnChooseGroupLabel.text = data.name;

        saveCardGroup();
        return true;
    }

    void OnDisable()
    {
        Debug.Log("OnDisable GuardCardCtrl !");
    }

    void saveCardGroup()
    {
        // Compared by reference to the group last saved, or shown when the panel opened, so
        // picking that same group is not saved again.
        if (_currGroup != _oldGroup)
        {
            GuardCardground.SetCuardCardGround(_type, _currGroup.num);
            _oldGroup = _currGroup;
        }
    }
}
