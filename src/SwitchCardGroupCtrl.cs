/*
 * Shows the current card group's name with a control to switch groups. Show instantiates the
 * prefab, sets its layer, parent, position, scale and depth, and initUI caches the current group,
 * layer, switch type and finish callback. OnClickSwitch opens ChooseGroupBgCtrl with a copy of the
 * owned groups. The chosen group goes to swithGroup, which ignores a group with the same num as
 * the current one. Otherwise it asks CardSystem to switch, and only when that reply arrives does
 * it update the name and invoke the callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class SwitchCardGroupCtrl : MonoBehaviour {

    public UILabel cardGroupName;
    public Transform groupItemAnchor;

    private CardGroupModel _currGroup;
    private SwitchCardGroupType _currType;

    private OnFinishSwitchGroup _finishSwitchGroup;
    private string _layer;

	public SwitchCardGroupCtrl() {
	}

	void Start () {
	}

	void Update () {
	}

    public static void Show(Transform anchor, int addDepth, Vector3 pos, string layer = "Default",
        SwitchCardGroupType switchType = SwitchCardGroupType.None, OnFinishSwitchGroup onfinishSwitch = null)
    {
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/Common/SwitchCardGroup")) as GameObject;
        Transform trans = go.transform;
        // The layer is applied to the whole new hierarchy before it is parented and positioned.
        Common.ChangeLayerTo(trans, layer);
        trans.parent = anchor;
        trans.localPosition = pos;
        trans.localScale = Vector3.one;
        Common.AddDepthOfChilds(go, addDepth);
        SwitchCardGroupCtrl ctrl = go.GetComponent<SwitchCardGroupCtrl>();
        ctrl.initUI(layer,switchType,onfinishSwitch);
    }

    private void initUI(string layer = "Default", SwitchCardGroupType switchType = SwitchCardGroupType.None,
        OnFinishSwitchGroup onfinishSwitch = null)
    {
        // The starting group is whatever CardSystem reports as current when the control is
        // created.
        CardGroupModel group = CardSystem.GetInstance().CurrentCardList;
        _currGroup = group;
        _layer = layer;
        _currType = switchType;
        _finishSwitchGroup = onfinishSwitch;
        setAndColorGroupName();
    }

    private void setAndColorGroupName()
    {
        string name = _currGroup.name;
        cardGroupName.text = name;
    }

    void OnClickSwitch()
    {
        List<CardGroupModel> list = new List<CardGroupModel>();
        list.AddRange(CardSystem.GetInstance().OwnCardLists);
        // The chooser gets this object's highest child depth and the cached layer, plus a callback
        // that reuses the stored switch type and finish callback.
        ChooseGroupBgCtrl.Show(list, groupItemAnchor, Common.GetMaxDepthOfChilds(gameObject), 
            delegate(CardGroupModel data) {
                swithGroup(data, _currType, _finishSwitchGroup);
        },_layer);
    }

    private void swithGroup(CardGroupModel group, SwitchCardGroupType switchType = SwitchCardGroupType.None,
        OnFinishSwitchGroup onfishSwitch = null)
    {
        // With no current group the check is skipped and any choice is sent. A group with the same
        // num is logged and ignored.
        if (_currGroup != null && _currGroup.num == group.num)
        {
            Debug.Log("已经在此卡组");
            return;
        }

        // _currGroup, the label and the caller's callback change only inside the completion
        // callback. They are untouched until CardSystem replies with its result dictionary.
        CardSystem.GetInstance().SwitchOwnCardListWithExpend(group, null, switchType, delegate(Dictionary<string,object> rst){
            _currGroup = group;
            setAndColorGroupName();
            if (onfishSwitch != null) {
                onfishSwitch(rst);
            }
        });
    }

    
}
