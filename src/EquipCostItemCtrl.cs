/*
 * Shows one cost entry, an award icon and a count label, coloured red when the role holds less
 * than the required amount and green otherwise. Show instantiates the prefab and calls
 * InitAndRefresh, which can be called again to rebind a reused entry.
 */
using UnityEngine;

public class EquipCostItemCtrl : MonoBehaviour
{


    public UILabel numLabel;
    public GameObject awardAnchor;

    private AwardData _award;
    private int _addDepth;
    private AwardItemUICtrl _awardItemCtrl;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public static EquipCostItemCtrl Show(Transform parent,AwardData award,int addDepth)
    {
        GameObject prefab = Instantiate(Resources.Load("ScenePrefabs/Equipment/EquipCostItem")) as GameObject;
        Transform tf = prefab.transform;
        tf.parent = parent;
        tf.localPosition = Vector3.zero;
        tf.localScale = Vector3.one;
        EquipCostItemCtrl ctrl = prefab.GetComponent<EquipCostItemCtrl>();
        Common.AddDepthOfChilds(prefab,addDepth);
        ctrl.InitAndRefresh(award,  addDepth);
        return ctrl;
    }

    public void InitAndRefresh(AwardData award, int addDepth)
    {
        gameObject.SetActive(true);
        _award = award;
        _addDepth = addDepth;
        if (_awardItemCtrl == null)
        {
            // The icon controller is created on the first call and only refreshed on later calls,
            // always with the same type and id as the cost.
            GameObject go = AwardItemUICtrl.Show(new AwardData( award.type, -1, _award.id), awardAnchor, Vector3.zero, _addDepth+10, 0.4f, false, "Default",
                                             AwardItemType.TypeDefault);
            _awardItemCtrl = go.GetComponent<AwardItemUICtrl>();
        }
        else
        {
            _awardItemCtrl.gameObject.SetActive(true);
            _awardItemCtrl.RefreshAwardItemByData(new AwardData(award.type, -1, _award.id));
        }

        setValue();
    }

    void setValue()
    {
        RoleData role = RoleData.Own();

        // Equipment materials show owned over needed, so owning 3 of 5 gives a red "3/5"; other
        // types show only the needed amount, in red when it is short.
        if (_award.type == AwardType.EquipCaiLiao)
        {
            int own = role.GetResource(_award.type, _award.id);
            if (own < _award.num)
            {
                // [FF0000]…[-] is an NGUI colour tag that wraps only the owned number.
                numLabel.text = "[FF0000]" + own + "[-]" + "/" + _award.num;
            }
            else
            {
                
                numLabel.text = "[00da00]" + own + "[-]" + "/" + _award.num;
            }
        }
        else
        {
            int own = role.GetOldReourcesByType(_award.type, _award.id);
            if (own < _award.num)
            {
                numLabel.text = "[FF0000]" + _award.num + "[-]";
            }
            else
            {
                numLabel.text = "[00da00]" + _award.num + "[-]";
            }
        }
    }
}
