/*
 * Fills a level info dialog: Awake attaches it under the shared "Panel" object and sets its depth,
 * then ShowCityInfo reads the CityInfoDialogModel on the same object. It fills two reward grids
 * and the level texts. The drop list goes to one of two anchors depending on
 * ChapterController.typeOfModel, and the chest rewards are gathered into one list shown on
 * goAward.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class CityInfoDialogView : BaseUIView {

    public GameObject TabNPC;//左Tab标签
	public GameObject glGainCardAnchor; //奖励：卡牌或碎片
    public GameObject glGainDebrisAnchor; //奖励：碎片
    public GameObject glExplore; //巡逻
    public UILabel ExploreValue;  //巡逻的标题
    public GameObject goAward;
    public GameObject goAwardforcopy;
    public UILabel LevelName; //关卡标题
    public UILabel LevelStory; //关卡故事
    public UILabel LevelTip; //关卡提示
    public UILabel saodangInfo; //扫荡标签文本

    public GameObject EventImage; // 随机事件

    /// <summary>
    /// Looks the model component up on every access, so ShowCityInfo reads whatever model data is
    /// on the object at call time.
    /// </summary>
    private CityInfoDialogModel Model{
        get { return gameObject.GetComponent<CityInfoDialogModel>(); }
	
	}
	
    // Use this for initialization
    void Awake()
    {
        base.Awake();

        // The view is parented under the base "Panel" object before its local position and scale
        // are set, so those values are relative to that panel; the z offset is the negative of the
        // start value configured for configViewType.
        transform.parent = ObjectManage.GetBaseObject("Panel").transform;

        // 放在z为0的界面前方
        transform.localPosition = new Vector3(0.0f, 0.0f, -1 * BaseUIView.dicConfigZStart[configViewType]);
        transform.localScale = Vector3.one;
        saodangInfo.text = Strings.@_(Strings.SaoDangInFo);
    }
		
    void Start()
    {
    }

    void Update()
    {
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }


	public void ShowCityInfo(){
		string imageName = string.Empty;
        List<AwardData> baoXiangList = new List<AwardData>();
        //	卡牌或碎片
		CardModel gainCard = CardSystem.GetInstance ().GetLocalCardByID (Model.GainCardId);
		// Debris rewards come from two parallel lists paired by index, so lsDebrisNum must be at
		// least as long as lsDebris; entries with a count of 0 are skipped.
		for(int i=0;i<Model.lsDebris.Count;i++){
			int idebris = Model.lsDebris[i];
			int iNum = Model.lsDebrisNum[i];

			if(iNum != 0){
				baoXiangList.Add(new AwardData(AwardType.Debris, iNum, idebris));
			}
		}
		
		List<AwardData> FallList = new List<AwardData>();
        FallList = Model.awards;

        // In chapter mode the drop list goes to glGainCardAnchor and its grid is repositioned a
        // frame later; in any other mode the patrol block is hidden and the drops go to
        // goAwardforcopy.
        if (ChapterController.typeOfModel == ReelChapterModel.ModelType.chapter)
        {
            AwardItemUICtrl.ShowGrid(FallList, glGainCardAnchor, 4, 118, 70, 220, 0.8f, false, "Default", AwardItemType.TypeDefault, false);
            StartCoroutine(Repos());
        }
        else
        {
            glExplore.SetActive(false);
            AwardItemUICtrl.ShowGrid(FallList, goAwardforcopy, 4, 118, 70, 220, 0.8f, false, "Default", AwardItemType.TypeDefault, false);
        }
							
		
		//巡逻标签的文本
		ExploreValue.text = Model.ExploreExplain;
		
		LevelName.text = LevelModel.CurrentLevel.Name;
		LevelStory.text = Model.LevelStory;
        LevelTip.text = Model.LevelTip;
		imageName = Model.EventImage;
        int iTongqian = Model.GainTongqian;
        int iYuanBao = Model.GainYuanbao;
        int iSoul = Model.GainSoul;
        int iExp = Model.GainExp;
        int iBaoShi = Model.GainBaoShi;

        int iDebrisId = Model.GainDebrisId;
        int iDebrisNum = Model.GainDebrisNum;
        int iJinnangId = Model.GainJinnangId;
        int iJinnangNum = Model.GainJingnangNum;

		
		// Chest rewards are appended after the debris entries in a fixed order: Tongqian, Soul,
		// Yuanbao, Exp, Baoshi, then the single debris and Jinnang rewards, each only when
		// nonzero.
		if (iTongqian != 0) {
			baoXiangList.Add (new AwardData (AwardType.Tongqian, iTongqian));
		}
		if (iSoul != 0) {
			baoXiangList.Add (new AwardData (AwardType.Soul, iSoul));
		}		
		if (iYuanBao != 0) {
			baoXiangList.Add (new AwardData (AwardType.Yuanbao, iYuanBao));
		}
		if (iExp != 0) {
			baoXiangList.Add (new AwardData (AwardType.Exp, iExp));
		}		
		if (iBaoShi != 0) {
			baoXiangList.Add (new AwardData (AwardType.Baoshi, iBaoShi));
		}
		
		// The single debris and Jinnang rewards need both a nonzero id and a nonzero count.
		if (iDebrisNum != 0 && iDebrisId != 0) {
			baoXiangList.Add (new AwardData (AwardType.Debris, iDebrisNum, Model.GainDebrisId));
		}
		if (iJinnangNum != 0 && iJinnangId != 0) {
			baoXiangList.Add (new AwardData (AwardType.Jinnang, iJinnangNum, Model.GainJinnangId));
		}

        AwardItemUICtrl.ShowGrid(baoXiangList, goAward, 4, 118, 70, 220, 0.8f, false,"Default",AwardItemType.TypeDefault,false);
				
	}
	
    IEnumerator Repos()
    {
        // Waits one frame before calling Reposition on the grid that ShowGrid just filled.
        yield return 0;
        glGainCardAnchor.GetComponent<UIGrid>().Reposition();
    }

}
