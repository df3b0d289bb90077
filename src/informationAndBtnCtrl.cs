/*
 * Fills the endless setup's information labels from the panel and the lineup list, and handles the
 * battle and one-key buttons. InitInformation is called from the panel's request callback after
 * the slot counts and the lineup have loaded.
 */
using UnityEngine;
using System.Collections.Generic;

public class informationAndBtnCtrl : MonoBehaviour {
	public EndLessSetCardPanelCtrl endLessSetCardPanelCtrl;
	public EndLessSetCardCanZhanList endLessSetCardCanZhanListCtrl;

	public UILabel hasGoBattleLable;
	public UILabel zhenWangLable;
	public UILabel defenseNumLable;
	public UILabel fuHuoLingLable;
	public UILabel zhenZanBtnLable;//布阵按钮
	public UILabel oneKeyGobattleBtnLable;

	void Awake(){
		zhenZanBtnLable.text = Strings._(Strings.ZhengZhan);
		oneKeyGobattleBtnLable.text = Strings._(Strings.OneKeyGoBattle);
	}

	public void InitInformation(){
		int  deadNum = endLessSetCardCanZhanListCtrl.DeadCardNum;
		int ownCardSlotNum = endLessSetCardPanelCtrl.ownCardSlotNum;

		int canZhanCardNum = endLessSetCardCanZhanListCtrl.canZhanCardDatalist.Count;

		// Shows the lineup size over the owned slots, for example "3/5".
		string canZhanNumString = canZhanCardNum.ToString()+"/"+ownCardSlotNum.ToString();
		hasGoBattleLable.text = Strings._(Strings.HasGoBattle).Replace("#",canZhanNumString);
		zhenWangLable.text = Strings._(Strings.DeadNum).Replace("#",deadNum.ToString());
		fuHuoLingLable.text = Strings._(Strings.EndlessBottleNum).Replace("#",endLessSetCardPanelCtrl.fuHuoLingNum.ToString());
		defenseNumLable.text = Strings._(Strings.DefenseNum_KuoFu).Replace("#",endLessSetCardPanelCtrl.defenseNum.ToString());
	}

	void OnClkGoBattle(){
		endLessSetCardCanZhanListCtrl.SetCanZhanDataListRankID();
		List<EndLessCardData> cardDataList = endLessSetCardCanZhanListCtrl.canZhanCardDatalist;
		// Only a null list aborts; an empty list is still passed to EndLessEnterBattle.
		if(cardDataList == null){
			return;
		}
		int fuHuoLing = endLessSetCardPanelCtrl.fuHuoLingNum;
		Common.EndLessEnterBattle(cardDataList, fuHuoLing, false);
	}

	void OnClkOneKeyGoBattle(){
		if(!EndLessSetCardPanelCtrl.isFirst){
			AlertManager.ShowMini(Strings._(Strings.TipEndlessNotFinish));
			return;
		}
		// Free slots are the owned slots minus the lineup size. With 5 slots, 2 filled and 7
		// candidates, the first 3 candidates are inserted; with only 2 candidates, both are. The
		// slide bar is then reloaded so the inserted cards leave it.
		int slotNum = endLessSetCardPanelCtrl.ownCardSlotNum;
		int canZhanNum = endLessSetCardCanZhanListCtrl.canZhanCardDatalist.Count;
		int num = slotNum-canZhanNum;
		if(num <= 0){
			AlertManager.ShowMini(Strings._(Strings.SlotIsFull));
			return;
		}
		List<CardModel> tempList = endLessSetCardPanelCtrl.getListButSameNameOrLvLow(endLessSetCardPanelCtrl.accordCardList);
		List<CardModel> list = new List<CardModel>();
		if(tempList.Count == 0){
			AlertManager.ShowMini(Strings._(Strings.OneKeyCanZhanNoCard));
		  return;
		}else if(tempList.Count < num){
			list = tempList;
		}else{
			list = tempList.GetRange(0,num);
		}

		for(int i=0 ; i<list.Count;i++){
			endLessSetCardCanZhanListCtrl.InsertCard(list[i]);
		}
		
		endLessSetCardPanelCtrl.slideContainer.ReLoad(endLessSetCardPanelCtrl.getCardGoupAccord());
		endLessSetCardCanZhanListCtrl.clearCanZhanSlot();
		endLessSetCardCanZhanListCtrl.curPage--;
		endLessSetCardCanZhanListCtrl.OnClkNext();

		AlertManager.ShowMini(Strings._(Strings.OneKeyCanZhanSuccess));
		//布阵成功MIINI
	}
}
