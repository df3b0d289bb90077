/*
 * Builds reward tiles. Each AwardData becomes one instance of one of three prefabs, placed under a
 * parent. The tile shows a card, an equipment item, an icon texture or a cost sprite. Show picks
 * the prefab and calls Init. Init sets parent, position, scale and depth, then calls UpdateData.
 * UpdateData also records its options so RefreshAwardItemByData can redraw with new data in the
 * same mode. ShowVertical and ShowGrid clear an anchor, lay out many tiles through Show, and then
 * scale the whole anchor. ShowGrid returns a static list that each call reuses.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Carriage2;

public class AwardItemUICtrl : BaseUICtrl
{
    public GameObject cardAnchor;
    public GameObject equipAnchor;
    public GameObject awardGO;
    public GameObject content;
    public GameObject awardImg;
    public UILabel labelNum;
    /// <summary>
    /// The data OnCLickItem opens a description for; replaced on every UpdateData.
    /// </summary>
    private AwardData currentData;
    public UISprite sp;

    public UILabel nameLabel;

    public GameObject bgFrame; //边框
    public GameObject awardSpriteGo_cost; //消耗品的背景

    /// <summary>
    /// These three remember the last UpdateData options so RefreshAwardItemByData can redraw in the
    /// same mode.
    /// </summary>
    private bool _lastIsCost = false;
    private string _lastLayer;
    private bool _lastIsShowName = false;
    /// <summary>
    /// Created on the first card update and reused by later refreshes instead of instantiating
    /// again.
    /// </summary>
    private LoadSimpleCard _simpleCardScript;
    private EquipItemCtrl _equipItemCtrl;
    //宽和高
    public static Vector2 border = new Vector2(90, 90);

    void Awake()
    {
        base.Awake();

        if (nameLabel != null)
        {
            // The name stays hidden unless UpdateData is asked to show it.
            nameLabel.gameObject.SetActive(false);
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    //adjust center
    public static GameObject Show(AwardData award, GameObject parent, Vector3 localPos = default(Vector3), int depth = 0, float scale = 1f, bool cost = false, string layer = Common.LAYER_DEFAULT_NAME, AwardItemType aType = AwardItemType.TypeDefault, bool isNeedShowName = false)
    {
        if (award == null)
        {
            // Logs and returns null without instantiating anything.
            Debug.LogError("err! 奖励错误！ award==null!");
            return null;
        }
        string resPath1 = "ScenePrefabs/LoginAward/AwardItem";
        string resPath2 = "ScenePrefabs/LoginAward/AwardItem2";
        string resPath3 = "ScenePrefabs/LoginAward/AwardItemCost";

        //crate a new bg
        string resP = aType == AwardItemType.TypeDefault ? resPath1 :
            (aType == AwardItemType.TypeTwo) ? resPath2 : resPath3;

        GameObject subDialogGo = GameObject.Instantiate(Resources.Load(resP)) as GameObject;

        //transform Param
        subDialogGo.GetComponent<AwardItemUICtrl>().Init(award, parent, localPos, depth, scale, cost, layer, isNeedShowName);
        return subDialogGo;
    }

    public static GameObject ShowAwardItem(AwardData award, GameObject parent, Vector3 localPos, int depth, float scale, bool cost = false, string layer = Common.LAYER_DEFAULT_NAME)
    {
        // Uses the second prefab, without names.
        return Show(award, parent, localPos, depth, scale, cost, layer, AwardItemType.TypeTwo);
    }

    /// <summary>
    /// autoEffect puts the tile above the deepest widget already under parent instead of at depth.
    /// </summary>
    public static GameObject ShowCost(AwardData award, GameObject parent, Vector3 localPos = default(Vector3), int depth = 0, float scale = 1f, bool cost = true, string layer = Common.LAYER_DEFAULT_NAME, bool autoEffect = false)
    {
        // Overrides any depth argument when autoEffect is set.
        if (autoEffect) depth = Common.GetMaxDepthOfChilds(parent);
        return Show(award, parent, localPos, depth, scale, cost, layer, AwardItemType.TypeCost);
    }

    public static void ShowVertical(List<AwardData> awards, GameObject anchor, int interY, int depth, float scale)
    {
        // Old tiles under the anchor are removed first, so repeated calls replace the list rather
        // than append to it.
        Common.ClearAllOldContents(anchor.transform);

        for (int i = 0; i < awards.Count; i++)
        {
            // Each tile sits interY lower than the one before it; with interY 100, y goes 0, -100,
            // -200.
            Vector3 localPos = new Vector3(0, -interY * i, 0);
            Show(awards[i], anchor, localPos, depth, 1);
        }

        // Tiles are built at scale 1, and the whole column is scaled through the anchor
        // afterwards.
        anchor.transform.localScale = Vector3.one * scale;
    }

    /// <summary>
    /// Cleared and refilled by every ShowGrid call, so a list returned earlier changes on the next
    /// call; callers that keep it must copy it.
    /// </summary>
    private static List<GameObject> goAwards = new List<GameObject>();
    public static List<GameObject> ShowGrid(List<AwardData> awards, GameObject anchor, int xCount, int interX, int interY, int depth, float scale = 1f, bool center = false, string layer = Common.LAYER_DEFAULT_NAME, AwardItemType aType = AwardItemType.TypeDefault, bool isNeedShowName = false)
    {
        goAwards.Clear();
        Common.ClearAllOldContents(anchor.transform);

        Vector2 nowBorder = Vector2.zero;
        if (center)
        {
            nowBorder = border;
        }

        // Row count is the ceiling of count / xCount; for example 7 awards with 5 per row gives (7
        // + 4) / 5 = 2 rows.
        for (int j = 0; j < ((awards.Count + xCount - 1) / xCount); j++)
        {
            for (int i = 0; i < xCount; i++)
            {
                // Skips the empty cells of a partly filled last row.
                if (xCount * j + i < awards.Count)
                {
                    //get new pos
                    Vector3 localPos = new Vector3(nowBorder.x/2 + interX * i, 0, 0) -
                        new Vector3(0, nowBorder.y / 2 + interY * j, 0);

                    // Tiles use cost mode only for TypeCost and are built at scale 1; the anchor
                    // scale is applied at the end.
                    GameObject subDialogGo = Show(awards[xCount * j + i], anchor, localPos, depth, 1, aType == AwardItemType.TypeCost,
                        layer, aType, isNeedShowName);

                    goAwards.Add(subDialogGo);
                }
            }
        }

        //adjust 单个也偏移下吧
        if (center)
        {
            // Shifts the block so it centres on the anchor. Example: 7 awards, 5 per row, interX
            // 120, interY 100. Width = 90 + 4*120 = 570 and height = 90 + 100 = 190. The first
            // tile moves from (45, -45) to (-240, 50), and the fifth from (525, -45) to (240, 50).
            int countX = awards.Count < xCount ? awards.Count : xCount;
            int countY = Mathf.CeilToInt((float)awards.Count / (float)xCount);

            float width = border.x + (countX - 1) * interX;
            float height = border.y + (countY - 1) * interY;
            for (int i = 0; i < goAwards.Count; i++)
            {
                //get new pos
                Vector3 localPos = goAwards[i].transform.localPosition;
                goAwards[i].transform.localPosition += new Vector3(-width / 2, height / 2, localPos.z);
            }
        }

        // Spacing values are in unscaled units because the scale is applied to the anchor after
        // layout.
        anchor.transform.localScale = Vector3.one * scale;

        return goAwards;
    }

    //center
    public void Init(AwardData award, GameObject parent, Vector3 localPos, int depth, float scale, bool cost, string layer = Common.LAYER_DEFAULT_NAME, bool isNeedShowName = false)
    {
		Common.SafeCall (() => {
			Transform trans = gameObject.transform;
		
		// The layer is only changed when it differs from the default.
		if (layer != Common.LAYER_DEFAULT_NAME)
		{
			Common.ChangeLayerTo(trans, layer);
		}
		
		trans.parent = parent.transform;
		trans.localPosition = localPos;
		trans.localScale = Vector3.one * scale;

		// Adds depth to every widget under the tile so it draws above the given level.
		Common.AddDepthOfChilds(this.gameObject, depth);
		
		UpdateData(award, cost, layer, isNeedShowName);
		} );
    }

    /// <summary>
    /// Fills the tile for one award in cost mode or normal mode. In cost mode the sprite name comes
    /// from award.img with "award" replaced by "date", so "award_gold" becomes "date_gold".
    /// </summary>
    private void UpdateData(AwardData award, bool cost, string layer = Common.LAYER_DEFAULT_NAME, bool isNeedShowName = false)
	{
		currentData = award;
        _lastIsCost = cost;
        _lastLayer = layer;
        _lastIsShowName = isNeedShowName;

		if (cost)
		{
			string date_Img = award.img.Replace("award", "date");
			sp.spriteName = date_Img;


            // A count of -1 or less hides the number label.
            if (award.num <= -1)
            {
                labelNum.gameObject.SetActive(false);
            }
            else
            {
                labelNum.text = award.num.ToString();
            }
		}
		else
		{
            if (award.type == AwardType.Card)
            {
                if (award.card != null)
                {
                    // For cards the label takes the card name, but the card branch below hides the
                    // label anyway.
                    labelNum.text = award.card.name;
                }
            }
            else
            {
                int showNum = award.num;
                if (showNum <= -1)
                {
                    labelNum.gameObject.SetActive(false);
                }
                else
                {
                    labelNum.text = showNum.ToString();
                }
            }

            if (award.type == AwardType.Card)
            {
                if (_simpleCardScript == null)
                {
                    _simpleCardScript = LoadSimpleCard.ShowSimpleCard(null, award.card, cardAnchor, new Vector3(0, 0, -5), 0.66f, Common.GetMaxDepthOfChilds(content), false, true, true, layer);
                }
                else
                {
                    _simpleCardScript.RefreshAwardItemByData(null, award.card);
                }

                // For every card except the one with DataService.fenghuangId the tile's own
                // collider is disabled. For that id the small card's collider is disabled instead,
                // so the tile stays clickable.
                if (award.id != DataService.fenghuangId)
                {
                    base.gameObject.GetComponent<BoxCollider>().enabled = false;
                }
                else
                {
                    //若是凤凰,显示的是小卡牌
                    _simpleCardScript.gameObject.GetComponent<BoxCollider>().enabled = false;
                }

                labelNum.gameObject.SetActive(false);
                if (cardAnchor != null)
                {
                    cardAnchor.SetActive(true);
                }
                if (awardGO != null)
                {
                    awardGO.SetActive(false);
                }
                if (equipAnchor != null)
                {
                    equipAnchor.SetActive(false);
                }
            }
            else if (award.type == AwardType.EquipMent)
            {
                if (_equipItemCtrl == null)
                {
                    _equipItemCtrl = EquipItemCtrl.Show(award.equip, equipAnchor.transform, new Vector3(0, 0, -2), 1f, Common.GetMaxDepthOfChilds(content), true, false, layer);
                }
                else
                {
                    _equipItemCtrl.RefreshDataAndUI(award.equip);
                }

                if (equipAnchor != null)
                {
                    equipAnchor.SetActive(true);
                }
                if (awardGO != null)
                {
                    awardGO.SetActive(false);
                }
                if (cardAnchor != null)
                {
                    cardAnchor.SetActive(false);
                }

                // The equipment count label is only made visible for more than one item; its text
                // is not changed in this branch.
                if (award.num <= 1)
                {
                    labelNum.gameObject.SetActive(false);
                }
                else
                {
                    labelNum.gameObject.SetActive(true);
                }
            }
            else
            {
                // All other award types load their icon from "AwardIcons/" plus award.img plus
                // ".jpg".
                TextureLoader.BeginLoad(awardImg, "AwardIcons/" + award.img + ".jpg", null);

                if (cardAnchor != null)
                {
                    cardAnchor.SetActive(false);
                }
                if (equipAnchor != null)
                {
                    equipAnchor.SetActive(false);
                }
                if (awardGO != null)
                {
                    awardGO.SetActive(true);
                }
            }
		}


        if (isNeedShowName)
        {
            if (nameLabel != null)
            {
                // The name comes from the card for cards, from the equipment for equipment, and
                // from the award itself otherwise.
                string name = string.Empty;
                if (award.type == AwardType.Card)
                {
                    name = award.card.name;
                }
                else if (award.type == AwardType.EquipMent)
                {
                    name = award.equip.name;
                }
                else
                {
                    name = award.name;
                }
                nameLabel.text = name;
                nameLabel.gameObject.SetActive(true);
            }
        }

	}

    public void RefreshAwardItemByData(AwardData award)
    {
        // Redraws with new data using the cost, layer and name options recorded by the last
        // UpdateData.
        UpdateData(award, _lastIsCost, _lastLayer, _lastIsShowName);
    }

    public void OnCLickItem()
    {
        AwardDescCtrl.ShowAwardDesc(currentData, 650, 1f);
    }
}
