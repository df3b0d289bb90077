using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tip bag (jinnang) on one card slot of a group: its icon shows the slot's tip bag, whose id
/// is the AI the card fights with. A click puts the next of the player's unused tip bags on the
/// slot (and none after the last), and every change tells the battle through AIChanged.
/// </summary>
public class TipBagCtrl : MonoBehaviour
{
    const string PrefabPath = "ScenePrefabs/CardGroup/TipBag";

    public delegate void OnAIChanged(int pcId, AiType aiId);
    public static event OnAIChanged AIChanged;

    static List<TipBagCtrl> _shown = new List<TipBagCtrl>();

    GroupModelType _type;
    CardGroupModel _group;
    int _slot;
    bool _showRedPoint;
    CallBackVoid _onClick;
    RedPointDialogCtrl _rp;

    /// <summary>
    /// Puts the tip bag of slot of group on anchor; with redpointGO set, a click calls it instead.
    /// </summary>
    public static TipBagCtrl ShowTipBag(GroupModelType type, CardGroupModel group, GroupCardEnum slot, Transform anchor,
        int uiDepth = 15, string layer = Common.LAYER_DEFAULT_NAME, bool showRedPoint = true, float scale = 1f, CallBackVoid redpointGO = null)
    {
        GameObject go = (GameObject)Instantiate(Resources.Load(PrefabPath));
        Transform t = go.transform;
        t.parent = anchor;
        t.localPosition = Vector3.zero;
        t.localScale = Vector3.one * scale;
        Common.AddDepthOfChilds(go, uiDepth);
        Common.ChangeLayerTo(t, layer);

        TipBagCtrl ctrl = go.GetComponent<TipBagCtrl>();
        ctrl._type = type;
        ctrl._group = group;
        ctrl._slot = (int)slot;
        ctrl._showRedPoint = showRedPoint;
        ctrl._onClick = redpointGO;
        ctrl.Refresh();
        return ctrl;
    }

    /// <summary>
    /// Takes the tip bags off every slot shown.
    /// </summary>
    public static void UnloadAllJinnang()
    {
        foreach (TipBagCtrl ctrl in _shown.ToArray())
        {
            if (ctrl.GetCurrJinNangId != 0)
            {
                ctrl.SetJinnang(0);
            }
        }
    }

    public int GetCurrJinNangId
    {
        get { return _group.jinnangs[_slot]; }
    }

    public void ChangeData(TipBagData data)
    {
        SetJinnang(data.id);
    }

    /// <summary>
    /// Shows the effect at path on the bag, once.
    /// </summary>
    public void CreateEffectWhenNeed(string path, float scale)
    {
        if (transform.FindChild("Effect") != null)
        {
            return;
        }
        GameObject effect = (GameObject)Instantiate(Resources.Load(path));
        effect.name = "Effect";
        effect.transform.parent = transform;
        effect.transform.localPosition = Vector3.zero;
        effect.transform.localScale = Vector3.one * scale;
    }

    void OnEnable()
    {
        _shown.Add(this);
    }

    void OnDisable()
    {
        _shown.Remove(this);
    }

    void OnClick()
    {
        if (_onClick != null)
        {
            _onClick();
            return;
        }
        if (_group.cm[_slot] == null)
        {
            return;
        }
        List<TipBagData> bags = RoleData.Own().tipBagsNotUse;
        int next = 0;
        for (int i = 0; i < bags.Count; i++)
        {
            if (bags[i].id > GetCurrJinNangId && (next == 0 || bags[i].id < next))
            {
                next = bags[i].id;
            }
        }
        SetJinnang(next);
    }

    void SetJinnang(int id)
    {
        // The group's card system marks the group changed, so that it is saved on return.
        if (_type == GroupModelType.ShiLi)
        {
            ShiLiCardSystem.inst.ModifiedJinnang(_group, _slot, id);
        }
        else if (_type == GroupModelType.KuaFu)
        {
            KuaFuCardSystem.inst.ModifiedJinnang(_group, _slot, id);
        }
        else
        {
            CardSystem.GetInstance().ModifiedJinnang(_slot, id);
        }
        Refresh();
        CardModel cm = _group.cm[_slot];
        if (cm != null && AIChanged != null)
        {
            AIChanged(cm.pcId, (AiType)id);
        }
    }

    void Refresh()
    {
        int id = GetCurrJinNangId;
        GameObject icon = transform.FindChild("Icon").gameObject;
        icon.SetActive(id != 0);
        icon.GetComponent<UISprite>().spriteName = "jinnang_" + id;

        // A red point asks the player to fill an empty slot of their own normal group while they
        // have tip bags unused.
        bool needRp = _showRedPoint && id == 0 && _type == GroupModelType.Nomal
            && _group.cm[_slot] != null && RoleData.Own().tipBagsNotUse.Count > 0;
        if (needRp && _rp == null)
        {
            _rp = RedPointDialogCtrl.Show(gameObject);
        }
        else if (!needRp && _rp != null)
        {
            _rp.DestoryGo();
            _rp = null;
        }
    }
}
