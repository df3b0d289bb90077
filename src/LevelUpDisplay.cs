/*
 * Animates and displays the player's level-up summary. LevelUpInformation carries each stat before
 * and after the level change. Show opens the LevelUpLayer frame, points its close handler at the
 * stored callback, and calls StartShow, which fills the labels, loads the portrait and plays the
 * effect. UpdateExp and UpdateNumber are per-frame counters: the caller passes the returned value
 * back in on the next frame.
 */
using System;
using UnityEngine;

//玩家升级变化信息
public class LevelUpInformation
{
    public int OldLv;
    public int OldCityHp;
    public int OldCityAttack;
    public int OldLiangcaoMax;
    public int OldExp;
    public int OldNeedExp;
    public int OldBingQuan;

    public int NewLv;
    public int NewCityHp;
    public int NewCityAttack;
    public int NewLiangcaoMax;
    public int NewExp;
    public int NewNeedExp;
    public int NewBingQuan;
}

public class LevelUpDisplay : MonoBehaviour {

	public float kLevelUpSpeed = 100;				//出帘加速度
	public float kNumberIncreaseSpeed = 10;		//数字增加速度
	public delegate void OnLeveUpDialogClose ();

	//背景UI
	public GameObject content;
	
	//对话框信息
	private LevelUpInformation _info;
	
	//图标
	public UILabel NewLvUp;
	public GameObject face;
	public UILabel oldLv;
	public UILabel newLv;
	public UILabel oldBlood;
	public UILabel newBlood;
	public UILabel oldAtack;
	public UILabel newAtack;
	public UILabel exploreCount;
	public UILabel telvarelJiCount;
	public UILabel awardTongqian;
	public UILabel awardYuanBao;
	public GameObject levelUpEffect;

    private UISlider _lvlUpProgress; //进度条
	
	private float _curLevel;
	/// <summary>
	/// Static, so each Show replaces the callback of any earlier dialog. It is called when the
	/// frame closes.
	/// </summary>
	private static OnLeveUpDialogClose _onLeveUpDialogClose;

	void Update()
	{
	}
	
	/// <summary>
	/// In phase one (_curLevel below NewLv) the bar fills at 3×(OldNeedExp−OldExp) per second. For
	/// example, OldExp 40 and OldNeedExp 100 give 180 per second. On reaching OldNeedExp it shows
	/// full, switches _curLevel to NewLv and restarts from 0. Phase two then fills toward NewExp at
	/// 3×NewExp per second, clamps there, and scales the bar against NewNeedExp.
	/// </summary>
	float UpdateExp(float counter)
	{
		float progress = counter;
		string text = string.Empty;
		if (_curLevel < _info.NewLv)
		{
			progress += UnityEngine.Time.deltaTime * (_info.OldNeedExp - _info.OldExp)*3;
			if(progress >= _info.OldNeedExp)
			{
				_curLevel = _info.NewLv;
				progress = 0;
				_lvlUpProgress.sliderValue = 1;
				text = _info.OldNeedExp.ToString() + "/" + _info.OldNeedExp.ToString();
			}
			else
			{
				_lvlUpProgress.sliderValue = progress/(float)(_info.OldNeedExp);
				text = ((int)progress).ToString() + "/" + _info.OldNeedExp.ToString();
			}
		}
		else
		{
			if(progress < _info.NewExp)
			{
				progress += UnityEngine.Time.deltaTime * _info.NewExp * 3;
			}
			else
			{
				progress = _info.NewExp;
			}
			_lvlUpProgress.sliderValue = progress/(float)(_info.NewNeedExp);
			text = ((int)progress).ToString() + "/" + _info.NewNeedExp.ToString();
		}
		
		return progress;
	}
	
	/// <summary>
	/// A counter below start is lifted to start. A counter past end is returned unchanged.
	/// Otherwise it advances by 1.5×(end−start) per second and is clamped to end, so a full run
	/// takes about two thirds of a second. For example, start 100 and end 160 advance by 90 per
	/// second.
	/// </summary>
	float UpdateNumber(float counter, int start, int end)
	{
		float progress;
		
		if (counter < start)
			progress = start;
		else
			progress = counter;
		
		if (progress > end)
			return progress;
		
		progress = progress + UnityEngine.Time.deltaTime*(end-start)*1.5f;
		if (progress > end)
			progress = end;
		
		return progress;
	}
    // 显示升级对话框
    public static void Show(LevelUpInformation info, OnLeveUpDialogClose onCloseBk, int addDepth)
    {
        Common.SafeCall(delegate()
        {
            _onLeveUpDialogClose = onCloseBk;

            #region 测试代码
            if (info == null)
            {
                info = new LevelUpInformation();
                info.OldBingQuan = 8888;
                info.OldCityAttack = 8888;
                info.OldCityHp = 8888;
                info.OldExp = 8888;
                info.OldNeedExp = 8888;
                info.OldLiangcaoMax = 8888;
                info.OldLv = 8888;
                info.NewBingQuan = 18888;
                info.NewCityAttack = 18888;
                info.NewCityHp = 18888;
                info.NewExp = 18888;
                info.NewNeedExp = 18888;
                info.NewLiangcaoMax = 18888;
                info.NewLv = 18888;
            }
            #endregion 测试代码
         
            CommonDialogFrameCtrl frameCtrl = CommonDialogFrameCtrl.ShowFrameWithoutCommonBg(Scenes.LevelUpLayer , 1 , addDepth ); // 实例化升级对话框
            frameCtrl.playScaleShow(); //执行缩放展示特效
            LevelUpDisplay levelUpDisplayCtrl = frameCtrl.GetComponentInChildren<LevelUpDisplay>();
            // Binding onClose makes closing the frame run the callback stored by Show.
            frameCtrl.onClose = levelUpDisplayCtrl.OnFrameClose;
            levelUpDisplayCtrl.StartShow(info);
        });
    }

    public void StartShow(LevelUpInformation info)
    {
        _info = info;

        newLv.text = info.NewLv.ToString();
        oldLv.text = info.OldLv.ToString();

        oldBlood.text = Strings._(Strings.CityBlood).Replace("#", info.OldCityHp.ToString());
        newBlood.text = info.NewCityHp.ToString();

        oldAtack.text = Strings._(Strings.CityAttack).Replace("#", info.OldCityAttack.ToString());
        newAtack.text = info.NewCityAttack.ToString();

        int faceId = RoleData.Own().FaceId;
        // A FaceId of 0 falls back to portrait 1, which gives "Persons/king_p_1.png".
        faceId = faceId == 0 ? 1 : faceId;
        string spriteName = "Persons/king_p_" + faceId + ".png";
        TextureLoader.BeginLoad(face, spriteName, true, 0.5f);

		EffectController effectCtrl = levelUpEffect.GetComponent<EffectController>();
		// The effect plays only when the levelUpEffect object carries an EffectController.
		if(effectCtrl!=null) effectCtrl.Play(false);
    }
    
    public bool OnFrameClose()
    {
        if (_onLeveUpDialogClose != null)
            _onLeveUpDialogClose();
        return true;
    }

    void OnClickOk()
    {

	}
}
