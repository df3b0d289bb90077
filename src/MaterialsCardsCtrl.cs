/*
 * Opens the material-picker window. ShowMaterialCards creates the window prefab under a parent,
 * sets its title and calls Init. Init raises widget depths and starts a coroutine that adds one
 * MaterialsCardItemCtrl item per card, one per frame, laying out the UIGrid again after each. The
 * choose and init callbacks are handed unchanged to every item, and the choose callback receives
 * this window so it can call CloseMaterialWindow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class MaterialsCardsCtrl : MonoBehaviour {

    public Transform gridAnchor;
    public UILabel frameName;

    void Start() {

    }

    void Update() {

    }

    /// <summary>
    /// 显示选择材料的界面
    /// </summary>
    /// <param name="cardList"></param>
    /// <param name="parent"></param>
    /// <param name="addDepth"></param>
    public static void ShowMaterialCards(List<CardModel> cardList, Transform parent, int addDepth,
                                         string frameName, MaterialsCardItemCtrl.OnChoosedItem cbChoose,
                                         MaterialsCardItemCtrl.OnInitItem cbInit) {
        // The title must be set before Init starts filling the grid. frameName is the window's
        // label and is set straight from the argument.
        GameObject prefab = GameObject.Instantiate(Resources.Load("ScenePrefabs/CardInfo/MaterialCards")) as GameObject;
        Transform tr = prefab.transform;
        tr.parent = parent;
        tr.localScale = Vector3.one;
        tr.localPosition = Vector3.zero;
        MaterialsCardsCtrl ctrl = prefab.GetComponent<MaterialsCardsCtrl>();
        ctrl.frameName.text = frameName;
        ctrl.Init(cardList, addDepth, cbChoose, cbInit);
    }

    void Init(List<CardModel> cardList, int addDepth, MaterialsCardItemCtrl.OnChoosedItem cbChoose,
              MaterialsCardItemCtrl.OnInitItem cbInit) {

        Common.AddDepthOfChilds(this.gameObject, addDepth);
        // A coroutine spreads item creation over frames instead of building the whole list in one
        // frame.
        StartCoroutine(beginInitCards(cardList, addDepth, cbChoose, cbInit));
    }

    IEnumerator beginInitCards(List<CardModel> cardList,
                               int addDepth, MaterialsCardItemCtrl.OnChoosedItem cbChoose,
                               MaterialsCardItemCtrl.OnInitItem cbInit) {
        int cardListCount = cardList.Count;
        for (int i = 0; i < cardListCount; ++i) {
            // The yield comes before each item, so even the first item appears a frame later. With
            // 20 cards the list takes 20 frames, and an empty list adds nothing.
            yield return 0;
            GameObject item = MaterialsCardItemCtrl.ShowMaterialItem(this, cardList[i], gridAnchor, addDepth, cbChoose, cbInit);
            // The index is zero-padded to four digits, so i = 7 gives "MatericalCards_0007".
            item.name = "MatericalCards_" + i.ToString("#0000");
            // Repositioning after every item keeps the items added so far laid out while the rest
            // are still coming.
            gridAnchor.GetComponent<UIGrid>().Reposition();
        }
    }


    /// <summary>
    /// Destroying the window also destroys its child items and stops the coroutine that is still
    /// adding them.
    /// </summary>
    public void CloseMaterialWindow() {
        Destroy(this.gameObject);
    }
}
