/*
 * Opens a dialog listing a player's chosen cards. ShowByDic and ShowByList both open the same
 * prefab and store the frame. ShowByDic first rewrites each card's pcId by putting the server id
 * in front of it. Init then either shows an empty-state tip or places a small card for each entry
 * in the grid.
 */
using UnityEngine;
using System.Collections.Generic;

public class KF_choosedCardsPreviewCtrl : MonoBehaviour
{

    public UIGrid cmAnchorGrid;
    public UILabel title;
    public UILabel tip;
    private CommonDialogFrameCtrl _frameCtrl;
    
	// Use this for initialization
	void Start ()
    {
        title.text = Strings._(Strings.KuaFuBiSaiKaZu,true);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public static void ShowByDic(Dictionary<int, CardModel> cardsDic,string gsID)
    {
        CommonDialogFrameCtrl frame = CommonDialogFrameCtrl.ShowFrameWithoutCommonBg("ScenePrefabs/KuaFu/KF_choosedCardsPreview", 1f, 250);
        KF_choosedCardsPreviewCtrl ctrl = frame.GetComponentInChildren<KF_choosedCardsPreviewCtrl>();
        ctrl._frameCtrl = frame;
        ctrl.initByCardDic(cardsDic, gsID);
    }
    /// <summary>
    /// Builds the list from the dictionary values and changes the passed CardModel objects
    /// themselves. Example: gsID "12" and pcId 345 join to "12345", which becomes pcId 12345.
    /// int.Parse throws if the joined text is not a valid int or is too large for one.
    /// </summary>
    private void initByCardDic(Dictionary<int, CardModel> cardsDic, string gsID)
    {
        List<CardModel> tempCmList = new List<CardModel>();
        foreach (KeyValuePair<int, CardModel> cm in cardsDic)
        {
            CardModel card = cm.Value;
            string pcStr = gsID + string.Empty + card.pcId.ToString();
            int pcId = int.Parse(pcStr);
            card.pcId = pcId;
            tempCmList.Add(card);
        }
        Init(tempCmList);
    }
    public static void ShowByList(List<CardModel> cm)
    {
        CommonDialogFrameCtrl frame = CommonDialogFrameCtrl.ShowFrameWithoutCommonBg("ScenePrefabs/KuaFu/KF_choosedCardsPreview", 1f, 250);
        KF_choosedCardsPreviewCtrl ctrl = frame.GetComponentInChildren<KF_choosedCardsPreviewCtrl>();
        ctrl._frameCtrl = frame;
        ctrl.Init(cm);
    }
    private void Init(List<CardModel> cards)
    {
        // A null or empty list only shows the no-cards tip and creates nothing.
        if (cards == null || cards.Count == 0)
        {
            tip.text = Strings._(Strings.KuaFu_NoChoosedCards,true);
            return;
        }
        tip.text = string.Empty;
        CardOrder.GetCardListByDifferentValue(cards, SORTWAY.Power);
        GameObject anchor = cmAnchorGrid.gameObject;
        for (int i = 0; i < cards.Count; i++)
        {
            LoadSimpleCard lsc = LoadSimpleCard.ShowSimpleCard(null, cards[i], anchor, Vector3.zero, 0.7f, 255, false, false, true);
            // Card names pad the index to four digits, such as Card_0003, following the list
            // order.
            lsc.gameObject.name = "Card_" + i.ToString("#0000");
            // repositionNow asks the grid to lay out the cards that were added.
            cmAnchorGrid.repositionNow = true;
        }
    }
    /// <summary>
    /// Destroys the dialog through the frame stored by the Show methods.
    /// </summary>
    private void OnClickReturn()
    {
        _frameCtrl.DestoryDialog();
    }
}
