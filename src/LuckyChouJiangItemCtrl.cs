/*
 * Holds one ranking entry and draws it as a row. show instantiates the row prefab under a parent,
 * names it by rank and calls InitAndRefresh. LuckyChouJiangCtrl calls InitAndRefresh directly to
 * reuse an existing row for new data.
 */
using UnityEngine;
using System.Collections.Generic;

public class LuckyChouJiangItemData
{
    public int playerId;

    public int rank;

    public string name;

    public int jifen; 

    public List<AwardData> awards;

    public LuckyChouJiangItemData(int playerId, int rank, string name, int jifen, List<AwardData> awards)
    {
        this.playerId = playerId;
        this.rank = rank;
        this.name = name;
        this.jifen = jifen;
        this.awards = awards;
    }
}

public class LuckyChouJiangItemCtrl : MonoBehaviour {

    public UISprite rankBG;

    public GameObject awardAnchor;

    public UILabel rank;

    public UILabel name;

    public UILabel jifen;

    public UILabel kehuode;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void InitAndRefresh(LuckyChouJiangItemData data) {
        // Ranks 1 to 3 get their own sprite, so rank 2 uses "rank_no2". Zero, negatives and ranks
        // above 3 all use "rank_no4".
        if (data.rank <= 3 && data.rank > 0) {
            rankBG.spriteName = "rank_no" + data.rank;
        } else {
            rankBG.spriteName = "rank_no4";
        }
        rank.text = data.rank.ToString();
        name.text = data.name;
        // The number is wrapped in NGUI color tags, so only it takes the [f3e19a] color and the
        // text after it does not.
        jifen.text = "[f3e19a]" + data.jifen.ToString() + "[-]" + Strings._(Strings.JiFen);
        kehuode.text = Strings._(Strings.CanGet);
        AwardItemUICtrl.ShowGrid(data.awards, awardAnchor, 6, 105, 70, 10, 0.6f, false);
    }

    public static GameObject show(Transform parent, LuckyChouJiangItemData data) {
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/Promotion/DynamicActivity/LuckyChouJiangItem")) as GameObject;
        // Rank 3 gives "rank_00000003".
        go.name = "rank_" + data.rank.ToString("#00000000");
        Transform trans = go.transform;
        trans.parent = parent;
        trans.localPosition = Vector3.zero;
        trans.localScale = Vector3.one;
        LuckyChouJiangItemCtrl ctrl = go.GetComponent<LuckyChouJiangItemCtrl>();
        ctrl.InitAndRefresh(data);
        return go;
    }
}
