/*
 * Builds the pouch selection panel. ShowJinNang instantiates it under the JinNangCtrl object, Init
 * creates one JinNangItemCtrl per id in _allJinNangIdList at random spots, and playScaleShow
 * animates it in. Closing through CloseIt unticks the checkbox, while CloseIt2, used after a pick,
 * keeps it ticked.
 */
using UnityEngine;

using System.Collections.Generic;


public class JinNangSelectCtrl : MonoBehaviour
{
    public GameObject anchor;
    private List<Vector3> jinNangPos;
    private List<GameObject> jinNangList = new List<GameObject>();
    private JinNangCtrl _jinNangCtrl;
    /// <summary>
    /// 未选取锦囊
    /// </summary>
    public void CloseIt()
    {
        Destroy(gameObject);
        _jinNangCtrl.chk.isChecked = false;
    }
    /// <summary>
    /// 已获得锦囊
    /// </summary>
    public void CloseIt2()
    {
        Destroy(gameObject);
    }
    /// <summary>
    /// 生成随机锦囊格子
    /// </summary>
    /// <param name="jinnangCtrl"></param>
    void Init(JinNangCtrl jinnangCtrl)
    {
        _jinNangCtrl = jinnangCtrl;
        List<int> _listIds = _jinNangCtrl._allJinNangIdList;
        int _Count = _listIds.Count;
        InitJinNangPosList(_Count);
        for (int i = 0; i < _Count; i++)
        {
            int _id = _listIds[i];
            Vector3 _pos = jinNangPos[i];
            AwardData award = new AwardData(AwardType.Jinnang, 1, _id);
            GameObject go = JinNangItemCtrl.ShowForActivity(jinnangCtrl, this, award, anchor, _pos, 60);
            jinNangList.Add(go);
        }
    }
    public void playScaleShow(ScaleShowAnim.OnFinishedAnim onFinished = null)
    {
        float shrinkTime = 0.6f;
        // The expand time is 0.6 × 1.1^0.8, about 0.648 s.
        float expandTime = shrinkTime * Mathf.Pow(1.1f, 0.8f);

        ScaleShowAnim scaleShow = ScaleShowAnim.AttachToForShow(gameObject, shrinkTime, expandTime);
        scaleShow.onFinishedAnim = onFinished;
    }

    /// <summary>
    /// 显示加入所有
    /// </summary>
    /// <param name="jinNangCtrl"></param>
    /// <param name="addDepth"></param>
    /// <returns></returns>
    public static GameObject ShowJinNang(JinNangCtrl jinNangCtrl, int addDepth)
    {
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/Promotion/JinNangSelect")) as GameObject;
        Transform objTs = go.transform;
        objTs.parent = jinNangCtrl.gameObject.transform;
        objTs.localScale = Vector3.one;
        objTs.localPosition = new Vector3(0, 0, -addDepth);
        Common.AddDepthOfChilds(go, addDepth);
        JinNangSelectCtrl ctrl = go.GetComponent<JinNangSelectCtrl>();
        ctrl.Init(jinNangCtrl);
        ctrl.playScaleShow();
        return go;
    }
    /// <summary>
    /// 细节处理避免格子重叠
    /// </summary>
    /// <param name="count"></param>
    void InitJinNangPosList(int count)
    {

        // Positions are random integers with x from -300 to 299 and y from -150 to 149. JudgePos
        // re-rolls any position within 100 units of an earlier one.
        jinNangPos = new List<Vector3>();
        for (int i = 0; i < count; i++)
        {
            int _x = UnityEngine.Random.Range(-300, 300);
            int _y = UnityEngine.Random.Range(-150, 150);
            Vector3 _pos =new Vector3(_x,_y,0);
            _pos=JudgePos(_pos);
            jinNangPos.Add(_pos);
        }
    }
    /// <summary>
    /// The first item is returned unchanged. For later items, each clash with a stored point draws
    /// a new point and checks it again recursively, so the result is at least 100 units from every
    /// earlier point. The more items there are, the more re-rolls this may need.
    /// </summary>
    Vector3 JudgePos(Vector3 pos)
    {
        if (jinNangPos.Count < 1)
        {
            return pos;
        }
        for (int i = 0; i < jinNangPos.Count; i++)
        {
            Vector3 _size=jinNangPos[i];
            float _distance=Mathf.Sqrt((pos.x-_size.x)*(pos.x-_size.x)+(pos.y-_size.y)*(pos.y-_size.y));
            if(_distance<100)
            {
                pos= new Vector3(UnityEngine.Random.Range(-300, 300),UnityEngine.Random.Range(-150, 150),0);
                pos = JudgePos(pos);
            }
        }
        return pos;
    }

	void Update ()
    {
	
	}
}
