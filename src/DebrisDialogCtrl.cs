/*
 * Shows one fragment-compound entry and lets the player compound it. Assigning Compound stores the
 * data and redraws the name, the owned/required count, the award icon and which of the two buttons
 * is active. The compound button checks the card limit and then sends a request for the fragment
 * id and required amount. On success the owned count is reduced locally and the entry is redrawn.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebrisDialogCtrl : MonoBehaviour {
    private CompoundData _compound;
    //碎片数量
    public GameObject DebrisNum;
    //碎片名
    public GameObject DebrisName;
    public GameObject btnCompound;
    public GameObject btnCannotCompound;
    public GameObject awardAnchor;
    public UILabel btn;
    public UILabel btn2;
    
    void Awake ()
    {
   
    }
	void Start () {
        btn.text = Strings._(Strings.Synthetic);
        btn2.text = Strings._(Strings.WeiJiQi);
	UIEventListener.Get(btnCompound).onClick = OnClickBtnCompound;
	UIEventListener.Get(btnCannotCompound).onClick = OnClickBtnCannotCompound;
	}

    public CompoundData Compound
    {
        get
        {
            return _compound;
        }
        set
        {
            _compound = value;

            RefreshData();
        }
    }

    private void RefreshData()
    {
        //碎片合成名称
        string txtInfo = string.Empty;
        // Both the name and the owned count come from the award inside the compound data, so
        // _compound must be set first.
        txtInfo = _compound.award.name;
        SetValue(DebrisName, txtInfo);
        // 需要碎片数量
        int maxNum = _compound.maxNum;
        //当前拥有碎片
        int num = _compound.award.num;
        // NGUI colour tags colour only the owned number, and "[-]" ends the colour. With num 3 and
        // maxNum 10 it is red "3/10", with num 0 it is plain "0/10", and with num 12 it is green
        // "12/10".
        txtInfo = num + "/" + maxNum;
        if (num!=0 && num < maxNum)
        {
            txtInfo = "[FF0000]" + num + "[-]/" + maxNum;
        }
        else if(num>=maxNum)
        {
            txtInfo = "[00ff00]" + num + "[-]/" + maxNum;
        }
        SetValue(DebrisNum, txtInfo);
        //当碎片满足合成数量，显示合成按钮
        setBtn(num>=maxNum);
        AwardData awardData =new AwardData(_compound.award.type, -1, _compound.award.id);
        AwardItemUICtrl.Show(awardData, awardAnchor, Vector3.zero, 34, 1, false, "3DUI", AwardItemType.TypeDefault, false);
    }

    private void SetValue(GameObject go, string value)
    {
        // Expects the target object to carry a UILabel.
        go.GetComponent<UILabel>().text = value;
    }

    private void SetColor(GameObject go, Color color)
    {
        go.GetComponent<UILabel>().color = color;
    }

    /**
       *  改变按钮状态
       * **/
    private void setBtn(bool isShow)
    {
        btnCompound.SetActive(isShow);
        btnCannotCompound.SetActive(!isShow);
    }

    private void OnClickBtnCompound(GameObject goEvent)
    {
        //判断卡牌是否超上限
        if (Common.IfCardsUpperLimit())
        {
            Debug.Log("卡牌超上限");
            return;
        }
        StartCompound();
    }
    private void OnClickBtnCannotCompound(GameObject goEvent)
    {
        AlertManager.ShowMini(Strings._(Strings.DebrisString));
    }

    /// <summary>
    /// 开始合成
    /// </summary>
    private void StartCompound() {

        Dictionary<string, object> param = new Dictionary<string, object>();
        // Asks the server to consume maxNum fragments of this id.
        param.Add("debris_id", _compound.award.id);
        param.Add("debris_num", _compound.maxNum);
        DataHelper.GetInstance().SendDataAsync(3, 318, param, false, CompoundCardSuccess, null);
    }
    /// <summary>
    /// 合成卡牌成功
    /// </summary>
    void CompoundCardSuccess(ushort m, ushort n, Dictionary<string, object> rst) {
        // The count is updated locally, not from rst. With 25 owned and maxNum 10, 15 remain and
        // debrisNum is unchanged. With 15 owned, 5 remain, which is below 10, so the role's
        // debrisNum drops by one.
        _compound.award.num = _compound.award.num - _compound.maxNum;
        if (_compound.award.num < _compound.maxNum)
        {
            RoleData.Own().debrisNum--;
        }
        // Redraws the count and the buttons from the new value.
        RefreshData();
    }

}
