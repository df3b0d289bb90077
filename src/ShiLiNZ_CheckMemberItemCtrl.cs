/*
 * Drives one applicant row. Show instantiates the row prefab under the grid and links it to its
 * list controller, SetShiLiCheckMemberItem binds an applicant and keeps it in _data, and the two
 * button handlers send a request naming that applicant. After a matching success code, the row
 * asks the list controller to drop the applicant, which rebinds every row from the top.
 */
using UnityEngine;
using System.Collections.Generic;
public class ShiLiNZ_CheckMemberItemCtrl : MonoBehaviour
{
    public GameObject Bg;
    public UISprite Face;
    public UILabel PlayerName;
    public UILabel PlayerLv;
    public UILabel VipLabel;
    public UILabel FightPower;
    public UILabel People;
    public UILabel AgreeBtnLabel;
    public UILabel DisagreeBtnLabel;

    /// <summary>
    /// Set by SetShiLiCheckMemberItem. The button handlers read its PlayerId, so a row must be
    /// bound before its buttons are used.
    /// </summary>
    private ShiLiMemberCheckData _data;
    private ShiLiNZ_CheckMemberCtrl _checkMemberCtrl;

    /// <summary>
    /// Sent before the comma in the request argument, so approving player 42 sends "1,42" and
    /// rejecting sends "2,42".
    /// </summary>
    private int _agreeParam = 1;
    private int _disagreeParm = 2;

    void Start()
    {
    }

    public static ShiLiNZ_CheckMemberItemCtrl Show(Transform anchor, ShiLiNZ_CheckMemberCtrl checkMemCtrl)
    {
        GameObject go = (GameObject)Instantiate(Resources.Load("ScenePrefabs/ShiLi/ShiLiNZ_CheckMemberItem"));
        Transform t = go.transform;
        t.parent = anchor;
        t.localPosition = Vector3.zero;
        t.localScale = Vector3.one;
        ShiLiNZ_CheckMemberItemCtrl ctrl = t.GetComponent<ShiLiNZ_CheckMemberItemCtrl>();
        ctrl.InitUI(checkMemCtrl);
        return ctrl;
    }

    public void SetShiLiCheckMemberItem(ShiLiMemberCheckData data)
    {
        _data = data;
        // The sprite name is built from FaceIndex, so 3 gives king_hs_3; the three localized
        // strings have their # replaced by the value.
        Face.spriteName = "king_hs_" + data.FaceIndex;
        PlayerName.text = data.Nick_name;
        PlayerLv.text = Strings._(Strings.ShiLiMemberLv).Replace("#", data.Level.ToString());
        VipLabel.text = data.VipLevel.ToString();
        FightPower.text = Strings._(Strings.Combat).Replace("#", data.Fight_capacity.ToString());
        People.text = Strings._(Strings.MemberPeople).Replace("#", data.Resource_num.ToString());
    }

    private void InitUI(ShiLiNZ_CheckMemberCtrl checkMemCtrl)
    {
        _checkMemberCtrl = checkMemCtrl;
        ShowLabelContent();
    }

    private void ShowLabelContent()
    {
        AgreeBtnLabel.text = Strings._(Strings.AgreeBtnStr);
        DisagreeBtnLabel.text = Strings._(Strings.DisagreeBtnStr);
    }

    void OnAgreeBtn()
    {
        var cr = _agreeParam + "," + _data.PlayerId;
        DataHelper.GetInstance().RequestCommon(CommonReqType.ReQuestShiLiCheckMember, false, cr,
            (ushort m, ushort s, Dictionary<string, object> rst) =>
            {
                // Success is result_out 1 here and 2 in OnDisagreeBtn, matching the value sent.
                // 1001 shows NoHaveShiLi, and anything else shows OperateFailed.
                int result_out = int.Parse(rst["result_out"].ToString());
                if (result_out == 1)
                {
                    _checkMemberCtrl.RefreshMemberCheckData(_data);
                }
                else if(result_out == 1001)
                {
                    AlertManager.ShowMini(Strings._(Strings.NoHaveShiLi));
                }
                else
                {
                    AlertManager.ShowMini(Strings._(Strings.OperateFailed));
                }
            },
            null, true);
    }
    
    void OnDisagreeBtn()
    {
        var cr = _disagreeParm + "," + _data.PlayerId;
        DataHelper.GetInstance().RequestCommon(CommonReqType.ReQuestShiLiCheckMember, false, cr,
            (ushort m, ushort s, Dictionary<string, object> rst) =>
            {
                int result_out = int.Parse(rst["result_out"].ToString());
                if (result_out == 2)
                {
                    _checkMemberCtrl.RefreshMemberCheckData(_data);
                }
                else if (result_out == 1001)
                {
                    AlertManager.ShowMini(Strings._(Strings.NoHaveShiLi));
                }
                else
                {
                    AlertManager.ShowMini(Strings._(Strings.OperateFailed));
                }
            },
            null, true);
    }
}
