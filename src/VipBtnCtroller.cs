/*
 * One VIP level button in the VIP dialog. Start sets the label and puts the checkbox in its
 * parent's radio group. Setting VipModel runs Refresh, which draws the level as digit sprites and
 * preselects the button for the player's level. For that button it also requests the level's
 * privileges. Finally it adds or removes a red point according to giftCanBuy.
 */
#region

using System.Collections.Generic;
using UnityEngine;

#endregion

public class VipBtnCtroller : MonoBehaviour
{
    private VipBtnModel _vipModel;

    public GameObject lv1;
    public GameObject lv2;
    public GameObject bg;
    public GameObject rpAnchor;
    public RedPointDialogCtrl rp;
    public UILabel Privilege;

    // Use this for initialization
    private void Start()
    {
        Privilege.text = Strings.@_(Strings.Privilege); // "特权";
        gameObject.GetComponent<UICheckbox>().radioButtonRoot = transform.parent;
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public VipBtnModel VipModel
    {
        get { return _vipModel; }
        set
        {
            _vipModel = value;
            this.Refresh();

        }
    }

    private void Refresh()
    {
        var lvPre = "n_vip_";
        // Two-digit ids use both sprites: Id 12 gives n_vip_1 and n_vip_2. Id 7 hides lv2 and uses
        // n_vip_7.
        if (VipModel.Id > 9)
        {
            var tens = VipModel.Id/10;
            var ones = VipModel.Id%10;
            lv1.GetComponent<UISprite>().spriteName = lvPre + tens;
            lv2.GetComponent<UISprite>().spriteName = lvPre + ones;
        }
        else
        {
            lv2.SetActive(false);
            lv1.GetComponent<UISprite>().spriteName = lvPre + VipModel.Id;
        }

        // 默认选中自己当前vip等级
        if (VipModel.Id == RoleData.Own().vip)
        {
            this.GetAllPrivilegeByVipLv();
            gameObject.GetComponent<UICheckbox>().startsChecked = true;
        }
        else if (VipModel.Id == 1 && RoleData.Own().vip == 0)
        {
            this.GetAllPrivilegeByVipLv();
            gameObject.GetComponent<UICheckbox>().startsChecked = true;
        }
        this.redPoint();
    }
    /// <summary>
    /// 升级之后可购买新的
    /// </summary>
    private void redPoint()
    {
        // Each refresh with giftCanBuy shows a red point at rpAnchor, with depth taken from bg's
        // deepest child.
        if (_vipModel.giftCanBuy)
            rp = RedPointDialogCtrl.Show(rpAnchor, 0, Common.GetMaxDepthOfChilds(bg), false, "3DUI");
        else if (rp != null)
        {
            rp.DestoryGo();
            rp = null;
        }
    }
    /// <summary>
    /// 获取vip等级特权
    /// </summary>
    private void GetAllPrivilegeByVipLv()
    {
        // Registered before the request so the dialog knows which button is current.
        VipDialogCtrl.GetInstance().currentVipBtn = GetComponent<VipBtnCtroller>();
        var parameters = new Dictionary<string, object> {{"vip_lv",VipModel.Id}};
        // Sends controller 2, action 214 with vip_lv. The reply is handed to the dialog together
        // with this button's Id.
        DataHelper.GetInstance().SendDataAsync(2, 214, parameters, false,
            delegate(ushort controllerID, ushort actionID, Dictionary<string, object> rst)
            {
                VipDialogCtrl.GetInstance().GetAllPrivilegeByVipLvSuccess(this.VipModel.Id, rst);
            });
    }
}
