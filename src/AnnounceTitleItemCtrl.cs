/*
 * Builds one selectable title entry in the announcement list. Show instantiates the prefab under
 * the given parent, raises its depth and hands the data and the owning AnnouncementNewCtrl to
 * InitData. Checkbox toggles reach OnClickItem, which pushes the entry's title and content into
 * that owner and recolours the label.
 */
using UnityEngine;

public class AnnounceTitleItemData
{
    public int id;
    public string title;
    public string content;
    public AnnounceTitleItemData(int id, string title, string content)
    {
        this.id = id;
        this.title = title;
        this.content = content;
    }
}

public class AnnounceTitleItemCtrl : MonoBehaviour {
    public UILabel title;

    AnnouncementNewCtrl _aCtrl;
    AnnounceTitleItemData _data;
    void Start()
    {
        // Using the parent as the radio root groups all sibling entries, so checking one unchecks
        // the others.
        GetComponent<UICheckbox>().radioButtonRoot = gameObject.transform.parent.transform;
    }

    void Update()
    {
    }

    public static void Show(AnnouncementNewCtrl aCtrl, Transform parent, AnnounceTitleItemData data, int addDepth)
    {
        GameObject panel = (GameObject)GameObject.Instantiate(Resources.Load("ScenePrefabs/Common/AnnounceTitleItem"));
        // The id is padded to eight digits, e.g. id 7 gives AnnounceTitleItem00000007.
        panel.name = "AnnounceTitleItem" + data.id.ToString("#00000000");
        Transform trans = panel.transform;
        trans.parent = parent;
        trans.localPosition = Vector3.zero;
        trans.localScale = Vector3.one;
        Common.AddDepthOfChilds(panel, addDepth);

        AnnounceTitleItemCtrl cs = panel.GetComponent<AnnounceTitleItemCtrl>();
        cs.InitData(data, aCtrl);
    }

    void InitData(AnnounceTitleItemData data, AnnouncementNewCtrl aCtrl)
    {
        _aCtrl = aCtrl;
        _data = data;
      

        refreshUI();
    }


    void refreshUI()
    {
        title.text = _data.title;

        // The entry with id 1 starts checked and highlighted.
        if (_data.id == 1)
        {
            GetComponent<UICheckbox>().isChecked = true;
            title.text = "[fefaa3]"+ _data.title+ "[-]";
        }
    }
   

    public void OnClickItem(bool isChecked)
    {
        if (isChecked)
        {
            // Passing null as the close callback replaces the one the owner stored when it opened.
            _aCtrl.Init(_data.title, _data.content,null);
            title.text = "[fefaa3]"+ _data.title+ "[-]";
        }
        else
        {
            title.text = "[cba264]" + _data.title + "[-]";
        }
    }
}
