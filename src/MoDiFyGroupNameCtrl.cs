/*
 * Renames a card group from a popup. Show opens the dialog prefab and passes the group and the
 * parent editor to the controller. Confirming trims the name, checks its length and that no group
 * already uses it, then cleans it. The model and the parent are updated first, then the rename is
 * sent and the dialog closes.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoDiFyGroupNameCtrl : MonoBehaviour
{
    public UIInput nameInput;
    public UILabel tipLabel;
    public UILabel titleLabel;
    public UILabel btnLabel;
    private CommonDialogFrameCtrl _frameCtrl;

    private CardGroupEditBehaviour _parentCtrl;
    private CardGroupModel _currData;

    void Awake() {
        tipLabel.text = Strings.ModiFyGroupNameTip._();
        titleLabel.text = Strings.NicknameModify._();
        btnLabel.text = Strings.Certain._();
    }

    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// The dialog should be opened through Show, since OnClickCofirm needs the frame, group and
    /// parent it stores.
    /// </summary>
    public static void Show(CardGroupModel data,CardGroupEditBehaviour parentCtrl)
    {
        CommonDialogFrameCtrl frame = CommonDialogFrameCtrl.ShowFrame("ScenePrefabs/cardEdit/ModiFyGroupName");
		frame.closeWhenClickFrame = true;
        MoDiFyGroupNameCtrl ctrl = frame.GetComponentInChildren<MoDiFyGroupNameCtrl>();
        ctrl._frameCtrl = frame;

        ctrl.initUI(data,parentCtrl);
    }

    private void initUI(CardGroupModel data,CardGroupEditBehaviour parentCtrl)
    {
        _currData = data;
        _parentCtrl = parentCtrl;
    }

    private void OnClickCofirm()
    {
        string temp = nameInput.text;
        temp = temp.Trim();
        nameInput.text = temp;

        // Rejects empty input and names longer than 8 by Common.GetLengthDistinguishEnglish.
        if (string.IsNullOrEmpty(temp) || Common.GetLengthDistinguishEnglish(temp) > 8)
        {
            AlertManager.ShowMini(Strings.LabelCountNotCurrect._());
            return;
        }
        List<CardGroupModel> list = CardSystem.GetInstance().OwnCardLists;
        // Compares the trimmed text before ReplaceSpecialChars and ChangeOffString run. The
        // group's own current name also counts as a match.
        for (int i = 0; i < list.Count; ++i)
        {
            CardGroupModel model = list[i];
            if (model.name.Equals(temp))
            {
                AlertManager.ShowMini(Strings.ModiFyGroupNameSame._());
                return;
            }
        }

        temp = Common.ReplaceSpecialChars(temp);
        temp = Common.ChangeOffString(temp);
        _currData.name = temp;

        _parentCtrl.RefreshGroupName(temp);

        // Key is "num;name", e.g. group 2 renamed Alpha gives "2;Alpha"; no reply is awaited, as
        // the local model is already updated.
        string key = _currData.num + ";" + temp;
        DataHelper.GetInstance().RequestCommonWithoutBack(CommonReqType.RenameGroup, key);
        _frameCtrl.OnClickClose();
    }
}
