/*
 * Runs the shop list of goods tiles. Awake caches ShopSystem's goods list. Start picks the first
 * tab from App.Session["ShopTag"], clearing it, and falls back to the Prop tab when none is
 * stored. Each tab handler starts RefreshGoods with a goods type, which empties the grid, waits a
 * frame and creates one LoadGoods tile per matching goods. Type 4 first fetches the price table
 * that those tiles read through dicExpend and that purchases later replace.
 */
using UnityEngine;
using System.Collections;
using Logic;
using System.Collections.Generic;

public class LoadGoodsInfor : MonoBehaviour
{
    ShopSystem mShopSystem;
    List<DataResource.GoodsModel> mGoodList;
    public UILabel labelRmbToYuanbao;
    public UICheckbox checkCardPackage;
    public UICheckbox checkProp;
    public UICheckbox checkRecharge;
    public bool isTavernShop;

    //各种数量的购买与兑换 物品价格
    Dictionary<int, int> _dicExpend = new Dictionary<int, int>();
    /// <summary>
    /// Prices keyed by goods id, exposed read-only to the tiles.
    /// </summary>
    public Dictionary<int, int> dicExpend{get{return _dicExpend;}}
 
    void Awake()
    {
        mShopSystem = ShopSystem.GetInstance();
        mGoodList = mShopSystem.GoodList;
    }

    void Start()
	{
        if (App.Session["ShopTag"] != null)
        {
            Init.ShopTag tag = (Init.ShopTag)(int)App.Session["ShopTag"];
            // Cleared before a tab is checked, because RefreshGoods does nothing while a ShopTag
            // is still stored.
            App.Session["ShopTag"] = null;
            switch (tag)
            {
                case Init.ShopTag.CardPackage:
                    {
                        checkCardPackage.isChecked = true;
                        break;
                    }
                case Init.ShopTag.Prop:
                    {
                        checkProp.isChecked = true;
                        break;
                    }
                case Init.ShopTag.Recharge:
                    {
                        checkRecharge.isChecked = true;
                        break;
                    }
                default:
                    {
                        checkCardPackage.isChecked = true;
                        break;
                    }
            }
        }
        else
        {
            checkProp.isChecked = true;
        }
	}

    void loadGoodsItem(int type)
    {
        // Prices are fetched before any type 4 tile exists, so their first price lookup finds an
        // entry.
        if (type == 4)
        {
            DataHelper.GetInstance().RequestCommon(CommonReqType.PurchasePriceGet, false, string.Empty,
                (ushort m, ushort s, Dictionary<string, object> rst) =>
                {
                    RefreshExpend(rst);
                    beginLoadGoodsItem(type);
                }
                , null);
        }
        else
        {
            beginLoadGoodsItem(type);
        }
    }

    public void RefreshExpend(Dictionary<string, object> rst)
    {
       
        // Clears the table, then parses every key and value as an integer, and int.Parse throws on
        // anything else. If two keys parse to the same id, such as "01" and "1", an error is
        // logged and the last one wins.
        _dicExpend.Clear();
        foreach (var item in rst)
        {
            int goodId = int.Parse(item.Key);
            int price = int.Parse(item.Value.ToString());
            if (_dicExpend.ContainsKey(goodId))
            {
                Debug.LogError("ERR! 已存在此id: "+goodId);
            }
            _dicExpend[goodId] = price;
        }
    }

    void beginLoadGoodsItem(int type)
    {
        Transform gridTrans = transform.FindChild("Grid");
        foreach (DataResource.GoodsModel goods in mGoodList)
        {
            if (type == goods.type)
            {
                GameObject item = Instantiate(Resources.Load(Scenes.Goods)) as GameObject;
                // The id is padded to eight digits; for example, id 30 gives "Item00000030".
                item.name = "Item" + goods.id.ToString("00000000");
                Destroy(item.GetComponent<UIPanel>());

                item.transform.parent = gridTrans;
                item.transform.localScale = new Vector3(1f, 1f, 1f);
                // Called before the tile's Start, which needs goods and this controller.
                item.GetComponent<LoadGoods>().InitGood(this,goods);
                transform.FindChild("Grid").GetComponent<UIGrid>().repositionNow = true;
                Vector3 pos = item.transform.localPosition;

                //array的碰撞需要更低的z 否则无法点击
                item.transform.localPosition = new Vector3(pos.x,pos.y,-1);
            }
        }
    }

    void Update()
    {

    }

    public void LoadShowGuideScreen()
    {

    }

    void ShowGuideScreen()
    {

    }

    IEnumerator RefreshGoods(int type)
    {
        if (App.Session["ShopTag"] == null)
        {
            Transform gridTrans = transform.FindChild("Grid");
            Common.ClearAllOldContents(gridTrans, false);
            gridTrans.GetComponent<UIGrid>().Reposition();
            GetComponent<UIDraggablePanel>().ResetPosition();
            // Waits one frame after clearing and repositioning before loading the new tiles.
            yield return 0;
            loadGoodsItem(type);
        }
    }

    void CheckCardPackageFunction(bool Checked)
    {
        if (Checked)
        {
            StartCoroutine("RefreshGoods", 1);
        }
    }

    void CheckMaterialCardFunction(bool Checked)
    {
        if (Checked)
        {
            StartCoroutine("RefreshGoods", 3);
        }
    }

    void CheckPropFunction(bool Checked)
    {
        if (Checked)
        {
            StartCoroutine("RefreshGoods", 4);
        }
    }

    void Recharge()
    {
        //冲值购买
    }

    void CheckRechargeFunction(bool Checked)
    {
        if (Checked)
        {
            // The conversion label is visible only while the recharge tab is checked.
            labelRmbToYuanbao.gameObject.SetActive(true);
            StartCoroutine("RefreshGoods", 2);
        }
        else
        {
            labelRmbToYuanbao.gameObject.SetActive(false);
        }
    }
}
