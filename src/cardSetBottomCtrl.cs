/*
 * Drives the bottom strip of candidate cards on the setup screen. The candidate list holds owned
 * cards of rarity 2 or more that are not in a top slot, ordered by CardOrder.SortByPower, or else
 * the card filter's result once it fires. The strip shows that list one page at a time across the
 * slots in cardGameobjectList. CardGroupHandle must run first, since building the list reads the
 * top slots through the setup controller it stores.
 */
using UnityEngine;
using System.Collections.Generic;

public class cardSetBottomCtrl : MonoBehaviour {

	public GameObject cardFiter;
	public List<GameObject> cardGameobjectList;
	
	List<CardModel> cardGroup_cur;
	List<CardModel> cardCroup_isaccord;
	SetCardScenceCtrl _setCardCtrl;
	public List<CardModel> CardGroup_IsAccord{
		get{return cardCroup_isaccord;}
	}

	public List<CardModel> CardGroup_CurBottom{
		get{return cardGroup_cur;}
	}
	/// <summary>
	/// Guards OnClkNext; refreshCardGropBottom sets it back to true when it finishes.
	/// </summary>
	bool canNext = true;

	void OnEnable(){
		// The filter asks for the unfiltered list before filtering and hands back its result
		// afterwards.
		MiniBoxCardFilter.onBeforFilterResult += getCardGoupAccord;
		MiniBoxCardFilter.onFilterResult += filterHandle;
	}
	void OnDisable(){
		MiniBoxCardFilter.onBeforFilterResult -= getCardGoupAccord;
		MiniBoxCardFilter.onFilterResult -= filterHandle;
    }

    void Awake(){
		ResortCardList.ShowCardFilter(cardFiter.transform,Vector3.zero,0.8f,"3DUI",false,true);// 卡牌筛选
		cardGroup_cur = new List<CardModel>();
		cardCroup_isaccord = new List<CardModel>();
	}

	public void CardGroupHandle(SetCardScenceCtrl ctrl){
		_setCardCtrl = ctrl;		
		getCardGoupAccord();
		refreshCardGropBottom(cardCroup_isaccord);	
	}

	public List<CardModel> getCardGoupAccord(){//得到魔卡组
		for(int i=0;i<cardGameobjectList.Count;i++){
			// Bottom slots are emptied here; the caller redraws them.
			Common.ClearAllOldContents(cardGameobjectList[i].GetComponent<cardUnLockedSlotEndLess>().cardAnchor.transform,true);
		}
		Dictionary<int, CardModel> dic = CardSystem.GetInstance().DicOwnCards;
		List<CardModel> modelList = new List<CardModel>();
		List<int> tmpList = new List<int>();

        foreach(KeyValuePair<int,CardModel> entry in dic){
            
            tmpList.Add(entry.Value.pcId);
        }
		// Drops the pcId of each card in a top slot, so a card cannot appear in both places.
		for(int i=0;i<_setCardCtrl.ownCardUnlocked.Count;i++){//第一遍  去除重复的魔卡
			cardUnLockedSlotEndLess slot = _setCardCtrl.ownCardUnlocked[i].GetComponent<cardUnLockedSlotEndLess>();
			if(slot.cardAnchor.transform.childCount == 0){
			}else{
				if(tmpList.Contains(slot.loadSimpleCardCtrl.cm.pcId)){
					tmpList.Remove(slot.loadSimpleCardCtrl.cm.pcId);
				}
			}

		}

        foreach (KeyValuePair<int, CardModel> entry2 in dic)
        {
            CardModel model = entry2.Value;
            // Cards of rarity below 2 are left out.
            if (model.rarity < 2)
            {
                continue;
            }
			if(!tmpList.Contains(model.pcId)){
				continue;
			}
			modelList.Add(model);
		}
		modelList.Sort(CardOrder.SortByPower);
		cardCroup_isaccord = modelList;
		return modelList;
	}

	/// <summary>
	/// Ascending comparisons, by pcId and by force.
	/// </summary>
	static int sortByPcId(CardModel a,CardModel b){ 
		return a.pcId > b.pcId ? 1 : a.pcId < b.pcId ? -1 : 0;
	}

	static int sortByForce(CardModel a,CardModel b){ 
		return a.force > b.force ? 1 : a.force < b.force ? -1 : 0;
	}

	/// <summary>
	/// Draws cardList from its first entry, one per bottom slot, leaving slots past its end empty;
	/// on a page change an empty list returns at once so the current page stays. At dragTargetIndex
	/// the given card is recorded in cardGroup_cur but not drawn, and null entries are neither
	/// drawn nor recorded.
	/// </summary>
	public void refreshCardGropBottom(List<CardModel> cardList,bool isChangePage = false,int dragTargetIndex=-1,CardModel card = null){
		if(isChangePage && cardList.Count == 0){
			return;
		}
		if(cardGroup_cur.Count != 0){
			cardGroup_cur.Clear();
		}
		int tmpIndex = 0;
		for(int i=0;i<cardGameobjectList.Count;i++){
			cardUnLockedSlotEndLess solt =  cardGameobjectList[i].GetComponent<cardUnLockedSlotEndLess>();
			Common.ClearAllOldContents(solt.cardAnchor.transform,true);
			tmpIndex = i;
		

			if(tmpIndex >= cardList.Count){
				if(isChangePage){
					canNext = false;
				}
				continue;
			}

			if(dragTargetIndex !=-1 && tmpIndex == dragTargetIndex){
                
                cardGroup_cur.Add(card);
            }else{
				if(cardList[tmpIndex] == null){
					continue;
				}
				cardGameobjectList[i].GetComponent<cardUnLockedSlotEndLess>().loadSimpCard(cardList[tmpIndex] as CardModel,_setCardCtrl,this);
				cardGroup_cur.Add(cardList[tmpIndex]);
			

			}
		}
		canNext = true;
	}

	//筛选结果 执行代码
	private void filterHandle(List<CardModel> resultList, string labelName,MiniBoxCardFilter.NowFilter currFilter){
    
        if(currFilter != MiniBoxCardFilter.NowFilter.None && string.IsNullOrEmpty(labelName)){
            Debug.LogError("ENTER Error");
        }
        
        // A filter result replaces the candidate list, and the strip restarts from its first card.
        cardCroup_isaccord = resultList;
      	refreshCardGropBottom(resultList);
    }
   

	void OnClkBefore(){
		if(cardGroup_cur.Count == 0){
			return;
		}
		// Already on the first page, so nothing changes.
		if(cardGroup_cur[0].pcId == cardCroup_isaccord[0].pcId){
			return;
		}
		canNext = true;
		List<CardModel> tmpList = new List<CardModel>();
		// Steps back one page: with 4 slots and the first shown card at position 6, positions 2 to
		// 5 are shown; nearer the start the index clamps to 0.
		int index = cardCroup_isaccord.IndexOf(cardGroup_cur[0]) - cardGameobjectList.Count;
		if(index<0){
			index=0;
		}
		
		tmpList = cardCroup_isaccord.GetRange(index,cardGameobjectList.Count);
		refreshCardGropBottom(tmpList,true);
	}

	void OnClkNext(){
		// A list that fits in one page has no next page.
		if(cardCroup_isaccord.Count <= cardGameobjectList.Count){
			return;
		}
		if(!canNext){
			return;
		}
		List<CardModel> tmpList = new List<CardModel>();
		
		// Passes every card after the last shown one and the redraw uses only as many as there are
		// slots, e.g. 10 cards, 4 slots, last shown at 3: positions 4 to 9 are passed and 4 to 7
		// shown.
		int index = cardCroup_isaccord.IndexOf(cardGroup_cur[cardGroup_cur.Count-1]);
		tmpList = cardCroup_isaccord.GetRange(index+1,cardCroup_isaccord.Count-(index+1));
		refreshCardGropBottom(tmpList,true);
	}




}
