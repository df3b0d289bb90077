/*
 * Builds a new card slide bar from a prefab on each load, replacing the previous bar, and exposes
 * the new SlideCards component through slideCards.
 */
using UnityEngine;
using System.Collections.Generic;
public class CardsSlideBarRefresh : MonoBehaviour {
    public delegate void OnCardIsNull();
    private GameObject slideArea;
    //加载卡组除去其中的卡
    public bool needLoadCardsExceptGroup;
    private SlideCards _slideCards;
    public SlideCards slideCards{
        get{
            return _slideCards;
        }
    }   
    

    void OnEnable()
    {
    }
	
    void Start(){
      
    }

    void OnDestroy()
    {
    }
    void OnDisable()
    {
    }
    void ResortRefreshEventRec(List<CardModel> ResortedCardList)
    {
        ReLoad(ResortedCardList);
    }

    public void ReLoad(List<CardModel> cards, SlideCards.OnFinishedCreateOneCard cb = null)
    {
        LoadSlideArea(cards, cb);
    }
	
    public GameObject SlideAreaPrefab;
	
    public void LoadSlideArea(List<CardModel> cards, SlideCards.OnFinishedCreateOneCard cb = null)
    {
        if (slideArea != null)
        {
            // The old bar is thrown away rather than reused, so each load starts from a newly
            // instantiated prefab.
            Destroy(slideArea);
        }
        slideArea = Instantiate(SlideAreaPrefab) as GameObject;
        slideArea.transform.parent = transform;
        slideArea.name = "CardsSlideBar";
        SlideCards slideScript = slideArea.GetComponent<SlideCards>();

        //放到初始点
        slideScript.allCards = cards;
        // Recenter runs after allCards is assigned so the bar starts at its initial point.
        slideArea.GetComponent<UICenterOnChild>().Recenter();
        slideScript.onFinishedCreateOneCard = cb;
        _slideCards = slideScript;
    }

}
