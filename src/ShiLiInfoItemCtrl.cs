/*
 * Renders one faction list entry from a ShiLiData and sends the apply or cancel request for it.
 * Show instantiates the prefab and stores the AddShiLiCtrl that is told about state changes, and
 * SetShiLiItem has to run before any click, because the click handler reads _data.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShiLiInfoItemCtrl : MonoBehaviour {

    public GameObject FlagTex;
    public UILabel ApplyBtnLabel;
    public GameObject ApplyBtn;
    public UILabel NameLabel;
    public UILabel LvLabel;
    public UILabel FightPowerLabel;
    public UILabel MemberLabel;
    public UILabel PeopleLabel;
    public UILabel AnnounceLabel;
    public UILabel CreatorName;
    public UILabel CreatorLv;
    public GameObject Bg;


    private ShiLiData _data;
    private AddShiLiCtrl _addShiLiCtrl;

    public static ShiLiInfoItemCtrl Show(Transform anchor, AddShiLiCtrl addShiLiCtrl)
    {
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/ShiLi/ShiLiInfoItem")) as GameObject;

        Transform item_tf = go.transform;
        item_tf.parent = anchor;
        item_tf.localScale = Vector3.one;
        item_tf.localPosition = Vector3.zero;

        ShiLiInfoItemCtrl ctrl = go.GetComponent<ShiLiInfoItemCtrl>();
        ctrl.InitUI(addShiLiCtrl);

        return ctrl;
    }

    private void InitUI(AddShiLiCtrl addShiLiCtrl)
    {
        _addShiLiCtrl = addShiLiCtrl;
    }

    public void SetShiLiItem(ShiLiData data)
    {
        TextureLoader.BeginLoad(FlagTex, "ShiLi/ShiLiFlag/" + data.Flag_img + ".png");
        _data = data;
        // Each localized template has its "#" replaced with the value. The member count shows as,
        // for example, "12/30".
        NameLabel.text = data.Name + " Lv" + data.Groups_level; ;
        FightPowerLabel.text = Strings._(Strings.ShiLiFightValue).Replace("#", data.FightPower.ToString());
        MemberLabel.text = Strings._(Strings.ShiLiMember).Replace("#", data.Players_now + "/" + data.Players_max);
        PeopleLabel.text = Strings._(Strings.ShiLiTotalPeople).Replace("#", data.People.ToString());
        AnnounceLabel.text = Strings._(Strings.ShiLiAnnounce).Replace("#", data.Notice);
        CreatorName.text = Strings._(Strings.ShiLiCreatorName).Replace("#", data.Nick_name);
        CreatorLv.text = Strings._(Strings.TongguanLiuYanLV).Replace("#", data.Player_level.ToString());

        SetApplyBtnLabel();
    }
	private void OnClickApplyBtn()
    {
        // The faction Id is the request argument. Results 0 and 1 mark the entry as applied, 1000
        // marks it as not applied, and each of these updates the label and notifies the list.
        DataHelper.GetInstance().RequestCommon(CommonReqType.ApplyEnterOrCancelShiLi, false, _data.Id.ToString(), delegate(ushort m, ushort s, Dictionary<string, object> rst)
        {
            int result_out = int.Parse(rst["result_out"].ToString());

            if (result_out == 0)
            {
                _data.HasApply = 1;
                SetApplyBtnLabel();
                _addShiLiCtrl.RefreshShiLiDataForApply(_data);
            }
            else if (result_out == 1)
            {
                _data.HasApply = 1;
                SetApplyBtnLabel();
                _addShiLiCtrl.RefreshShiLiDataForApply(_data);
                // Result 1 also leaves this screen for the faction management scene.
                App.Forward(Scenes.ShiLiManage);
            }
            else if (result_out == 1000)
            {
                _data.HasApply = 0;
                SetApplyBtnLabel();
                _addShiLiCtrl.RefreshShiLiDataForApply(_data);
            }
            else if (result_out == 1001)
            {
                AlertManager.ShowMini(Strings._(Strings.ApplyShiLiFailed));
            }
            else if (result_out == 1002)
            {
                // The modal's confirm callback, ForHasShiLi, opens the faction management scene.
                AlertManager.ShowModal(Strings._(Strings.CreateShiLiFailed), ForHasShiLi, "Default");
            }
            else if (result_out == 1003)
            {
                string timeInterval = rst["timeinterval"].ToString();
                // Puts the server's interval string into the message and removes line breaks so it
                // fits on one line.
                AlertManager.ShowMini(Strings._(Strings.NotReachApplyTime).Replace("#", timeInterval).Replace("\n", string.Empty));
            }
			else if (result_out == 1004)
			{
				AlertManager.ShowMini(Strings._(Strings.ShiLiFullMember));
			}
        });
    }

    /// <summary>
    /// HasApply 1 shows the cancel text and 0 shows the other text; any other value leaves the
    /// label unchanged.
    /// </summary>
    private void SetApplyBtnLabel()
    {
        if (_data.HasApply == 1)
        {
            ApplyBtnLabel.text = Strings._(Strings.CancelApply);
        }
        if (_data.HasApply == 0)
        {
            ApplyBtnLabel.text = Strings._(Strings.ApplySuccess);
        }
    }

    private void ForHasShiLi()
    {
        App.Forward(Scenes.ShiLiManage);
    }
}
