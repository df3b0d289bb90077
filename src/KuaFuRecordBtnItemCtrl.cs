/*
 * Instantiates a titled button under an anchor and, on click, passes the id of its current data to
 * the supplied callback. RefreshData can swap the data later, so later clicks report the new id.
 */
using UnityEngine;

public class KuaFuRecordBtnItemCtrl : MonoBehaviour
{

    btnItemData _currData;
    CallBackInt _onClickItem;

    public UILabel title;
    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }

    public static KuaFuRecordBtnItemCtrl Show(Transform anchor, btnItemData data, CallBackInt onClickItem)
   {
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/KuaFu/kuafuRecordBtnItem")) as GameObject;
        Transform goTransform = go.transform;
        // "#0000" pads to at least four digits, for example id 7 gives "item0007".
        goTransform.name = "item" + data.id.ToString("#0000");
        goTransform.parent = anchor;
        goTransform.localPosition = Vector3.zero;
        goTransform.localScale = Vector3.one;
        goTransform.localRotation = Quaternion.Euler(new Vector3(0, -180, 180));
        KuaFuRecordBtnItemCtrl ctrl = go.GetComponent<KuaFuRecordBtnItemCtrl>();
        // init stores the callback before RefreshData fills the title and activates the object.
        ctrl.init(data, onClickItem);
       return ctrl;
   }

    private void init(btnItemData data, CallBackInt onClickItem)
    {
        this._onClickItem = onClickItem;
        this.RefreshData(data);
    }

    public void RefreshData(btnItemData data)
    {
        this._currData = data;
        this.title.text = data.title;
        this.gameObject.SetActive(true);
    }

    void OnClick()
    {
        // Without a callback the click does nothing.
        if (this._onClickItem != null)
        {
            _onClickItem.Invoke(this._currData.id);
        }
    }
}
