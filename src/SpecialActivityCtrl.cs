/*
 * Shows a text-only activity panel. Show instantiates the prefab under the anchor at its origin
 * and unit scale, then init sets the title from the activity data's name and the body from
 * SpecialActivityData.desc.
 */
using UnityEngine;

public class SpecialActivityData {
    public string desc;

    public SpecialActivityData(string desc) {
        this.desc = desc;
    }
}

public class SpecialActivityCtrl : MonoBehaviour {
    public UILabel title;
    public GameObject people;
    public UILabel desc;

    private ActivityItemData _titleData;
    private SpecialActivityData _data;

    // Use this for initialization
    void Start() {
        // The portrait loads in Start, after init has already filled the labels from Show.
        TextureLoader.BeginLoad(people, "Persons/person_8.png");
    }

    // Update is called once per frame
    void Update() {
    }

    public static void Show(ActivityItemData titleData, SpecialActivityData commonData, Transform anchor) {
        GameObject childGo = Instantiate(Resources.Load("ScenePrefabs/Promotion/DynamicActivity/SpecialActivity")) as GameObject;
        Transform childTf = childGo.transform;
        childTf.parent = anchor;
        childTf.localPosition = Vector3.zero;
        childTf.localScale = Vector3.one;

        SpecialActivityCtrl ctrl = childGo.GetComponent<SpecialActivityCtrl>();
        ctrl.init(titleData, commonData);
    }

    private void init(ActivityItemData titleData, SpecialActivityData data) {
        _titleData = titleData;
        _data = data;

        title.text = _titleData.name;
        desc.text = data.desc;
    }
}
