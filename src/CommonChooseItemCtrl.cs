/*
 * Shows one choice row with a data item's description and passes that data to a callback when
 * clicked. Show instantiates the prefab, moves it to the given layer, parents it, raises its depth
 * and binds the data; Refresh can rebind an existing row.
 */
using UnityEngine;

public class CommonChooseItemCtrl : MonoBehaviour
{
    public UILabel title;


    private IdAndDescItemData _curData;
    private CallBackIntAndDesc _callBack;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public static CommonChooseItemCtrl Show(Transform parent,IdAndDescItemData data,int addDepth,string layer,CallBackIntAndDesc callBack)
    {
        GameObject prefab = Instantiate(Resources.Load("ScenePrefabs/Common/CommonChooseItem")) as GameObject;
        Transform tf = prefab.transform;
		Common.ChangeLayerTo(tf,layer);
        tf.parent = parent;
        tf.localPosition = Vector3.zero;
        tf.localScale = Vector3.one;
        Common.AddDepthOfChilds(prefab, addDepth);
        CommonChooseItemCtrl ctrl = prefab.GetComponent<CommonChooseItemCtrl>();
        ctrl.init(data, callBack);
        return ctrl;
    }


    void init(IdAndDescItemData data, CallBackIntAndDesc callBack)
    {
        _callBack = callBack;
        Refresh(data);
    }

    public void Refresh(IdAndDescItemData data)
    {
        gameObject.SetActive(true);
        _curData = data;
        // The object is named from id+1 padded to four digits, so id 6 gives "item0007".
        name = "item" + (data.id + 1).ToString("#0000");
        title.text = data.desc;
    }
    void OnClick()
    {
        // The callback only runs once both the callback and the data have been set.
        if (_callBack != null && _curData != null)
        {
            _callBack(_curData);
        }
    }
}
