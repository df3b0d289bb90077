/*
 * Shows numbered lottery tickets in a UIGrid. getCaiQuanData turns a server list into
 * KF_CaiQuanData, and showCaiQuan instantiates one prefab per entry. Each control remembers its
 * grid and depth, so AddAndrefresh can append another ticket later and relabel all tickets from
 * the data list by index.
 */
using UnityEngine;
using System.Collections.Generic;
public class KF_CaiQuanData
{
   public int luckNum;
   public KF_CaiQuanData(int luckNum)
   {
        this.luckNum = luckNum;
   }
}

public class KuaFu_CaiQuanCtrl : UnityEngine.MonoBehaviour {

    public UILabel luckNum;
    public GameObject CaiQuanTex;
    private int _addDepth;
    private UIGrid _grid;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    public static List<KuaFu_CaiQuanCtrl> showCaiQuan(UIGrid grid, List<KF_CaiQuanData> datas, int addDepth, float bgScale = 0.35f, float numScale = 0.5f)
    {
        List<KuaFu_CaiQuanCtrl> quanList = new List<KuaFu_CaiQuanCtrl>();
        Transform goT = grid.transform;

        foreach (KF_CaiQuanData data in datas)
        {
            GameObject go = Instantiate(Resources.Load("ScenePrefabs/KuaFu/KuaFu_CaiQuan")) as GameObject;
            // "00000000" pads to eight digits, for example 123 gives "caiquan00000123".
            go.name = "caiquan" + data.luckNum.ToString("00000000");
            Transform goT2 = go.transform;
            goT2.parent = goT;
            goT2.localPosition = Vector3.one;
            goT2.localScale = Vector3.one;
            Common.AddDepthOfChilds(go, addDepth);
            KuaFu_CaiQuanCtrl ctrl = go.GetComponent<KuaFu_CaiQuanCtrl>();
            ctrl.init(data, bgScale, numScale, grid, addDepth);
            quanList.Add(ctrl);
        }
        // Flags the grid to lay out its children again.
        grid.repositionNow = true;
        return quanList;
    }

    private void init(KF_CaiQuanData data, float bgScale, float numScale, UIGrid grid, int addDepth)
    {
        this._addDepth = addDepth;
        this._grid = grid;
        this.luckNum.text = data.luckNum.ToString();
        // Both scales multiply the prefab's own scale, for example 0.5 halves it.
        this.luckNum.gameObject.transform.localScale *= numScale;
        this.luckNum.gameObject.transform.localPosition = new Vector3(5,-7,0);
        this.CaiQuanTex.transform.localScale *= bgScale;
        TextureLoader.BeginLoad(this.CaiQuanTex, "KuaFu/kf_lottery.png", null, false, false);
    }

    /// <summary>
    /// Appends a ticket at the larger 0.4/0.6 scales and adds it to both lists in the same order.
    /// datas and ctrls must stay parallel, because refresh pairs them by index.
    /// </summary>
    public void AddAndrefresh(KF_CaiQuanData data, List<KF_CaiQuanData> datas, List<KuaFu_CaiQuanCtrl> ctrls)
    {
        KuaFu_CaiQuanCtrl ctrl = this.showOne(this._grid, data, this._addDepth, 0.4f, 0.6f);
        ctrls.Add(ctrl);
        datas.Add(data);
        KuaFu_CaiQuanCtrl.refresh(datas, ctrls);
    }

    /// <summary>
    /// datas must have at least as many entries as ctrls, or indexing throws.
    /// </summary>
    public static void refresh(List<KF_CaiQuanData> datas, List<KuaFu_CaiQuanCtrl> ctrls)
    {
        for (int i = 0; i < ctrls.Count; i++)
        {
            ctrls[i].luckNum.text = datas[i].luckNum.ToString();
        }
    }

    public KuaFu_CaiQuanCtrl showOne(UIGrid grid, KF_CaiQuanData data, int addDepth, float bgScale = 0.35f, float numScale = 0.5f)
    {
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/KuaFu/KuaFu_CaiQuan")) as GameObject;
        go.name = "caiquan" + data.luckNum.ToString("00000000");
        Transform goT2 = go.transform;
        goT2.parent = grid.transform;
        goT2.localPosition = Vector3.one;
        goT2.localScale = Vector3.one;
        Common.AddDepthOfChilds(go, addDepth);
        KuaFu_CaiQuanCtrl ctrl = go.GetComponent<KuaFu_CaiQuanCtrl>();
        ctrl.init(data, bgScale, numScale, grid, addDepth);
        grid.repositionNow = true;
        return ctrl;
    }

    void OnClick()
    {
    }

    public static List<KF_CaiQuanData> getCaiQuanData(List<object> caipiaoList)
    {
        List<KF_CaiQuanData> datas = new List<KF_CaiQuanData>();
        for (int i = 0; i < caipiaoList.Count; i++)
        {
            // Each entry must be integer text, or int.Parse throws.
            KF_CaiQuanData data = new KF_CaiQuanData(int.Parse(caipiaoList[i].ToString()));
            datas.Add(data);
        }

        return datas;
    }
}
