/*
 * Fills the tavern shop grid with one TavernShopItem prefab per goods entry of the requested type,
 * using the list ShopSystem holds. Each item gets this controller, so it can reach the grid and
 * the expend table that RefreshExpend fills from a server dictionary.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DataResource;
using Logic;

public class TavernShopCtrl : MonoBehaviour
{
    public UIGrid gridGo;
    public UIDraggablePanel dragPanel;
	void Awake()
	{
		mShopSystem = ShopSystem.GetInstance();
		mGoodList = mShopSystem.GoodList;
	}

	void Start()
	{
		// Builds the list for goods type 1 through the coroutine.
		StartCoroutine("RefreshGoods",1);
		SoundSystem.GetInstance().ZhiXiaCommon(SoundSystem.audiosZhaoMu, false);
    }
	
	
    private Dictionary<int, int> _dicExpend = new Dictionary<int, int>();
    public Dictionary<int, int> dicExpend
    { get { return _dicExpend; } }

	private void loadCardsItem(int type)
	{
		beginLoadCardsItem(type);
	}
	/// <summary>
	/// Rebuilds the table from scratch. Keys are parsed to int, so keys such as "1" and "01"
	/// collide; the error is logged and the later value wins.
	/// </summary>
	public void RefreshExpend(Dictionary<string, object> rst) {
        _dicExpend.Clear();
        foreach (var item in rst) {
            int key = int.Parse(item.Key);
            int value = int.Parse(item.Value.ToString());
            if (_dicExpend.ContainsKey(key)) {
                Debug.LogError("ERR! 已存在此id: " + key);
            }
            _dicExpend[key] = value;
        }
    }

	private void beginLoadCardsItem(int type)
	{
        Transform parent = gridGo.transform;
		foreach(GoodsModel  goods in mGoodList)
		{			
			if (type == goods.type) {
                GameObject gameObj = Instantiate(Resources.Load("ScenePrefabs/shop/TavernShopItem") as GameObject) as GameObject;
                // The id is padded to eight digits, so id 30 becomes "Item00000030".
                gameObj.name = "Item" + goods.id.ToString("00000000");
                gameObj.transform.parent = parent;
                gameObj.transform.localScale = new Vector3(1, 1, 1);
                TavernShopItemCtrl scGoods = gameObj.GetComponent<TavernShopItemCtrl>();
                scGoods.InitCards(this, goods);
                gridGo.repositionNow = true;
                Vector3 pos = gameObj.transform.localPosition;
                gameObj.transform.localPosition = new Vector3(pos.x, pos.y, -1F);
            }
		}
	}
    void Update()
    {
    }

    public void LoadShowGuideScreen()
    {
    }

    private void ShowGuideScreen()
    {

    }

    IEnumerator RefreshGoods(int type)
    {
        Transform gridTrans = gridGo.transform;
        Common.ClearAllOldContents(gridTrans);
        gridGo.Reposition();
        // Waits one frame after clearing the old items before new ones are added.
        yield return 0;
        loadCardsItem(type);
    }

    private ShopSystem mShopSystem;
    private List<GoodsModel> mGoodList;
}
