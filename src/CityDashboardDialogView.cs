/*
 * Places the panel on the chapter map and animates its buttons. Awake moves the panel under the
 * map chapters object and records the map level's depth, the background's rotation and each
 * button's starting position. SetPostion puts the panel at a map object's spot at that depth.
 * BtnAnimation bounces each button out from the origin and swings the background back to its
 * rotation.
 */
using UnityEngine;
using System.Collections.Generic;

public class CityDashboardDialogView : BaseUIView
{
    GameObject backGround;
    Vector3[] lstOldPosition;
    List<GameObject> lstChildOb ;
    Vector3 pos;
    Quaternion old_rotation;
    float vec_z;

    void Awake()
    {
        base.Awake();

        // Objects marked Maplevel(Clone) and MapChapters(Clone) must already exist when Awake
        // runs.
        vec_z = ObjectManage.GetMarkObject("Maplevel(Clone)").transform.localPosition.z;
        
        transform.parent = ObjectManage.GetMarkObject("MapChapters(Clone)").transform;
        transform.localScale = Vector3.one;

        backGround = transform.Find("background").gameObject;
        old_rotation = backGround.transform.localRotation;

        GameObject go = transform.Find("Btn").gameObject;

        int tempCount = go.transform.GetChildCount();
        lstChildOb =  new List<GameObject>();
        // The two collections are index-aligned: lstOldPosition[i] is the resting spot of
        // lstChildOb[i].
        lstOldPosition = new Vector3[tempCount];
        for (int i = 0; i < tempCount; i++ )
        {
            GameObject gogo = go.transform.GetChild(i).gameObject;
            Vector3 pos = gogo.transform.localPosition;

            lstOldPosition[i] = pos;
            lstChildOb.Add(gogo);
        }

        pos = Vector3.zero;

    }

    void Start()
    {
	}
	// Update is called once per frame
    void Update()
    {
	}
 

    public void Show(GameObject go)
    {
    }
    void SetPostion(GameObject go)
    {
        Vector3 pos = go.transform.localPosition;
        pos.z = vec_z;
        transform.localPosition = pos;
    }

    void BtnAnimation()
    {

        for (int i = 0; i < lstChildOb.Count; i++ )
        {
            GameObject go = lstChildOb[i];
            Vector3 pos = lstOldPosition[i];

            // this.pos is the zero field, not the local pos, so each button starts at the origin.
            go.transform.localPosition = this.pos;
            TweenPosition btnPos = TweenPosition.Begin(go, 0.6f, pos);
            btnPos.method = UITweener.Method.BounceIn;
            btnPos.style = UITweener.Style.Once;
        }

        backGround.transform.localRotation = Quaternion.Euler( new Vector3(  0 ,  0  , 90 ));

        TweenRotation maskRot = TweenRotation.Begin(backGround, 0.3f, old_rotation);

    }
}
