/*
 * Shows the star reward dialog for a chapter, either as a preview or as the actual reward. Show
 * builds a localized title from the box type and creates the dialog once through a dialog frame.
 * ShowDialog then plays the resource fly-out when not previewing, shows the view and sends a
 * request with the chapter id, difficulty, star count and preview flag. The preview flag routes
 * the reply to one of two award grids, and a real reward also sets the box state to HaveReward.
 * The instance is cached statically, so the frame style chosen on creation is kept for later
 * calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ThreeStarDialogCtrl : BaseUICtrl {

    //资源资源获得显示
    public GameObject resource;
    public UILabel ts_titel;
    /// <summary>
    /// Set in ShowDialog before GetReward sends it as the star value.
    /// </summary>
    private BoxController.BoxType boxType;

    public GameObject goAwards;
   
    private static ThreeStarDialogCtrl _instance;

    public GameObject titleGo;
    /// <summary>
    /// 奖励物品的depth值
    /// </summary>
    private int awardAddDepth;
    
    public GameObject awardEffect;

    private ThreeStarDialogModel Model
    {
        get { return (ThreeStarDialogModel)GetModel(); }
    }

    private ThreeStarDialogView View
    {
        get { return (ThreeStarDialogView)GetView(); }
    }

    void Awake()
    {
        base.Awake();

        // 任何时候需要更改数据的，请用Model去更改，这样才会在Model的数据改变创建时通知View去更改表现，如：
        Model.DemoStr = "MVC模板生成完毕！";

       
    }

	void Start () 
    {
		base.Start();
        //奖励物品材质基础depth
        awardAddDepth = Common.GetMaxDepthOfChilds(titleGo);
          //播放光视觉特效
        if(awardEffect!=null)
        {
            EffectController effController = awardEffect.GetComponent<EffectController>();
                if (effController != null)
                {
                    effController.Play(false);
                }
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Only a preview creation applies the title. The non-preview frame closes on a frame click and
	/// the preview frame does not.
	/// </summary>
	public static ThreeStarDialogCtrl GetInstance(bool isYuLan=false, string title="")
	{
		if (_instance == null)
		{
            if (isYuLan)
            {
                var frameCtrl = CommonDialogFrameCtrl.ShowFrame("ScenePrefabs/Common/ThreeStarPreview",0.6f,600,true);
                frameCtrl.closeWhenClickFrame = false;
                _instance = frameCtrl.GetComponentInChildren<ThreeStarDialogCtrl>();
                _instance.ts_titel.text = title;
            }
            else
            {
                var frameCtrl = CommonDialogFrameCtrl.ShowFrameWithoutCommonBg("ScenePrefabs/Common/ThreeStar", 1f, 600);
                frameCtrl.playScaleShow(null);
                frameCtrl.closeWhenClickFrame = true;
                _instance = frameCtrl.GetComponentInChildren<ThreeStarDialogCtrl>();
            }            
		}
		return _instance;
	}

    void Init(ChapterBaseModel showBoxChapterModel,bool isYuL)
    {
       GetReward(showBoxChapterModel,isYuL);
    }
    /// <summary>
    /// 设置标题图片
    /// </summary>
    public void SetDialogTitle(int titleSpriteIndex)
    {
        string titleTexPath = "award_text_";
        switch (titleSpriteIndex)
        {
            case 1:
                titleTexPath = titleTexPath + "tong.png";
                break;
            case 2:
                titleTexPath = titleTexPath + "yin.png";
                break;
            case 3:
                titleTexPath = titleTexPath + "jin.png";
                break;
            default:
                break;
        }

        View.SetTitle(titleTexPath);
    }

    /// <summary>
    /// 创建一个三星奖励弹框
    /// </summary>
    /// <param name="chapter_id"></param>
    /// <param name="type"></param>
    public static ThreeStarDialogCtrl Show(ChapterBaseModel showBoxChapterModel, BoxController.BoxType type,bool isYuL=false)
    {
        // box1 gives the one-star title, box2 the two-star title and every other type the
        // three-star title.
        string title = type == BoxController.BoxType.box1 ? Strings._(Strings.OneStarTitle, true) : type ==
            BoxController.BoxType.box2 ? Strings._(Strings.TwoStarTitle, true) : Strings._(Strings.ThreeStarTitle, true);
        // The title reaches the dialog only when this call creates it in preview mode.
        ThreeStarDialogCtrl dialog=GetInstance(isYuL,title);
        dialog.ShowDialog(showBoxChapterModel, type,isYuL);
        return dialog;
    }

    /// <summary>
    /// 创建一个奖励对话框，或者奖励预览对话框，加载所有物品
    /// </summary>
    /// <param name="showBoxChapterModel">关卡信息</param>
    /// <param name="type">生活状态</param>
    void ShowDialog(ChapterBaseModel showBoxChapterModel, BoxController.BoxType type,bool isYuL)
    {
        // Preview mode plays no fly-out animation.
        if (isYuL)
        {
                      
        }
        else 
        {
             playAinimation();
        }
       
        // The view is shown before the reward request, so the dialog is visible while the reply is
        // pending.
        Model.Show();
        boxType = type;
        Init(showBoxChapterModel,isYuL);
    }

    private void playAinimation()
    {
        // Each resource child is scattered with integer x from -210 up to but not including 210
        // and y from 0 up to 210, before the group tween.
        for (int i = 0; i < resource.transform.childCount; i++)
        {
            //初始化资源
            float x = UnityEngine.Random.Range(-210, 210);
            float y = UnityEngine.Random.Range(0, 210);
            resource.transform.GetChild(i).localPosition = new Vector3(x, y, 0);
        }
        StartCoroutine(StartAinimation());
    }

    IEnumerator StartAinimation()
    {
        //资源向上飞
        TweenPosition.Begin(resource, 1f, new Vector3(0, -100, 0));
        //延时透明度增加资源渐渐隐去
        yield return new WaitForSeconds(0.5f);
        // The fade starts halfway through the one-second move, so moving and fading overlap for
        // the last 0.5 seconds.
        TweenAlpha.Begin(resource, 0.5f, 0f);

    }

    void OnClickBtnGet(GameObject go)
    {
        
    }

    /// <summary>
    /// 获得奖励信息
    /// </summary>
    /// <param name="showBoxChapterModel">奖励关卡信息</param>
    /// <param name="isYuL">是否是预览状态</param>
    void GetReward(ChapterBaseModel showBoxChapterModel, bool isYuL)
    {
        Dictionary<string,object> dic=new Dictionary<string,object>();
        dic.Add("chapter_id", showBoxChapterModel.Id);
        dic.Add("difficulty", LevelModel.EnvirType);
       
        dic.Add("star",(int)boxType);  //星级，1,2,3


        dic.Add("isYuL", isYuL ? 1 : 0);       //是否预览
        
        DataHelper.GetInstance().SendDataAsync(4,
            430, dic, false,
            (ushort m,ushort n,Dictionary<string,object> rst)=>{
                // The captured isYuL, not a field, picks the handler, so the reply follows the
                // mode this request was sent in.
                if (!isYuL)
                {
                    GetGainSuccess( m,  n,  rst);
                }
                else
                {
                    GetYulSuccess(m, n, rst);
                }
        }, null);
    }

    /// <summary>
    /// 获取三星奖励成功
    /// </summary>
    /// <param name="m"></param>
    /// <param name="s"></param>
    /// <param name="dicRst"></param>
    public void GetGainSuccess(ushort m, ushort s, Dictionary<string, object> dicRst)
    {
        //物品的List
        List<AwardData> awardsList = AwardSystem.GetAwardsByNetRst(dicRst, "s_awards");
        float scale=1f;
        // The grid is five per row with 120 by 120 cells, and more than five awards shrink the
        // items, so six awards use scale 0.8.
        if (awardsList.Count <= 5)
        {
            scale = 1f;
        }
        else if (awardsList.Count > 5)
        {
            scale = 0.8f;
        }
        AwardItemUICtrl.ShowGrid(awardsList, goAwards, 5, 120, 120, awardAddDepth, scale, true);
        BoxController.RefreshBoxState(boxType, ChapterController.ThreeState.HaveReward);
    }

    void GetYulSuccess(ushort m, ushort s, Dictionary<string, object> dicRst)
    {
       
        List<AwardData> awardsList = AwardSystem.PreviewAwardsByNetRst(dicRst, false, "s_awards_yl");
         float scale=1f;
         // The preview grid has four columns and shrinks above four items, so four stay at 1 and
         // five go to 0.8.
         if (awardsList.Count <= 4)
         {
             scale = 1f;
         }
         else if (awardsList.Count > 4)
         {
             scale = 0.8f;
         }
        AwardItemUICtrl.ShowGrid(awardsList, goAwards, 4, 120, 120, awardAddDepth, scale, true);
    }
}
