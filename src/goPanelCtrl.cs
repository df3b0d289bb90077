/*
 * Shows the card group used for endless mode and lets the player pick another. Awake takes the
 * owned groups, and each enable shows the group at the static GroupIndex. A choice from the
 * chooser replaces the grid and sends the group number to the server. Disabling resets the index
 * to 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class goPanelCtrl : MonoBehaviour
{
    public GameObject cardAnchor;
    public GameObject descAnchor;
    public UILabel btnChooseGroupLabel;
    public UILabel desc;

    private CardGroupModel _currGroup = null;
    private List<CardGroupModel> datas;

    public static int GroupIndex = 0;

    #region life cycle

    void OnEnable()
    {
        // Indexes the group list loaded in Awake, so GroupIndex must be within its range when the
        // panel is enabled.
        _currGroup = datas[GroupIndex];
        Init();
    }

    void OnDisable()
    {
        GroupIndex = 0;  //重新初始化卡组
    }

    void Awake()
    {
        datas = CardSystem.GetInstance().OwnCardLists;
    }
    #endregion

    void Init()
    {
        Common.ClearAllOldContents(cardAnchor.transform, false);
        List<CardModel> cms = _currGroup.GetCardModelList(true);

        LoadCardGrid.ShowGridCard(_currGroup, cms, cardAnchor, 0.7f, 50, 5, 200, 70, true, true, "3DUI");
        btnChooseGroupLabel.text = _currGroup.name;
        desc.text = Strings._(Strings.WujinDesc);
    }

    void OnClkGroupChoose()
    {
        // Choosing the group already shown only logs; an empty group leaves the display unchanged
        // and shows a message.
        ChooseGroupBgCtrl.Show(datas, descAnchor.transform, 100, (CardGroupModel data) =>
        {
            if (data.num == _currGroup.num)
            {
                Debug.Log("当前已经是此卡组");
                return;
            }

            bool showSucceed = refreshCards(data);
            if (!showSucceed)//展示不成功
            {
                AlertManager.ShowMini(Strings._(Strings.CardGroupHasNoCards));
            }
        }
        , "3DUI");
    }

    /// <summary>
    /// Returns false, with nothing changed, for a null group or one with no cards; otherwise it
    /// redraws the grid, updates the label and saves the choice.
    /// </summary>
    private bool refreshCards(CardGroupModel data)
    {
        if (data == null)
        {
            return false;
        }
        List<CardModel> cms = data.GetCardModelList(true);
        if (!data.HasAnyCard())
        {
            return false;
        }
        Common.ClearAllOldContents(cardAnchor.transform, false);

        _currGroup = data;
        LoadCardGrid.ShowGridCard(_currGroup, cms, cardAnchor, 0.7f, 50, 5, 200, 70, true, true, "3DUI");
        btnChooseGroupLabel.text = data.name;

        saveCardGroup(_currGroup.num); //关闭界面后，记住当前的卡组
        return true;
    }

    /// <summary>
    /// Sends the group number as a string, with no reply handled.
    /// </summary>
    void saveCardGroup(int Index)
    {
        string passParam = Index.ToString();
        DataHelper.GetInstance().RequestCommonWithoutBack(CommonReqType.EndLessChooseGoGroup, passParam);
    }

    void OnClkHelp()
    {
        HelpCtrl.GetInstance(false, "", 14, 1f);
    }

}
