/*
 * Creates one selectable label in the group picker. A label bound to a group passes that group to
 * the stored callback when clicked. A label with no group is an add-group slot: it runs a shortcut
 * purchase and, once the result arrives, passes the newly added group to the callback. Before
 * either case, the owning ChooseGroupBgCtrl clears every checkbox.
 */
using UnityEngine;

public class GroupLabelCtrl : MonoBehaviour {

    public delegate void OnChoosedGroup(CardGroupModel data);
    public UILabel title;
    CardGroupModel _currData;
    OnChoosedGroup _onChooseSuccess;
    ChooseGroupBgCtrl _parentCtrl;
    void Start()
    {
    }
    // Update is called once per frame
    void Update()
    {

    }

    public static GameObject Show(CardGroupModel data, Transform parent, int addDepth,OnChoosedGroup chooseSuccess, ChooseGroupBgCtrl parentCtrl, string layer = "3DUI")
    {
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/cardEdit/GroupLabel")) as GameObject;
        Transform trans = go.transform;
        Common.ChangeLayerTo(trans, layer);
        trans.parent = parent;
        trans.localPosition = Vector3.zero;
        trans.localScale = Vector3.one;
        Common.AddDepthOfChilds(go, addDepth);

        GroupLabelCtrl script = go.GetComponent<GroupLabelCtrl>();
        script.initUI(data, chooseSuccess, parentCtrl);
        return go;
    }

    void initUI(CardGroupModel data, OnChoosedGroup chooseSuccess, ChooseGroupBgCtrl parentCtrl)
    {
        _parentCtrl = parentCtrl;
        if (data == null)
        {
            // A null group marks the add-group slot, which shows a fixed placeholder instead of a
            // name.
            title.text = "十";
        }else
        {
            title.text = data.name;
        }
        
        _onChooseSuccess = chooseSuccess;
        _currData = data;
        // The current group is shown pre-checked only in the group edit scene.
        if (SceneManager.GetInstance().GetCurrSceneCmd == Scenes.CardGroupEdit && data != null && data.isCurrent)
        {
            UICheckbox checkbox = GetComponent<UICheckbox>();
            if (checkbox != null)
            {
                checkbox.isChecked = true;
            }
        }
    }

    //event
    void OnClickItem()
    {
        //child callback
        if (_parentCtrl != null)
        {
            // Unchecks all labels, this one included, before the click is handled.
            _parentCtrl.RmAllCheckSprite();
        }

        if (_currData == null)   //添加卡组
        {
            ShortcutBuyCtrl.ShortcutBuy(ShortBuyType.CardGroup,
                (ShortBuyData data, System.Collections.Generic.Dictionary<string, object> rst) =>
                {
                    // Without a groups entry the purchase result is ignored and no callback fires.
                    if (rst.ContainsKey("groups"))
                    {
                        System.Collections.Generic.Dictionary<string, object> groupsDict = rst["groups"] as System.Collections.Generic.Dictionary<string, object>;
                        CardSystem.GetInstance().ProccessUpdatedCardGroup(groupsDict);

                        System.Collections.Generic.List<CardGroupModel> cardDatas = CardSystem.GetInstance().OwnCardLists;
                        // After the update, the last entry of OwnCardLists is taken to be the
                        // group just bought.
                        _currData = cardDatas[cardDatas.Count - 1];
                        if (_onChooseSuccess != null)
                        {
                            _onChooseSuccess(_currData);
                        }
                    }
                }, null, false);
            // Returning here means the add-group slot never passes a null group to the callback
            // below.
            return;
        }
        //child callback
        if (_onChooseSuccess != null)
        {
            _onChooseSuccess(_currData);
        }
    }
}
