/*
 * Plays a battle result animation by swapping a UITexture's image frame by frame from Resources,
 * with music. Setting BattleResult picks the victory or defeat frame prefix, frame count and clip,
 * resets the counters and arms playback. Each Update then calls DrawAnimation, which advances one
 * frame every 1/fps seconds until the frame count is reached. The IsStart branch plays the
 * StartMovieName sequence instead and destroys the object when it finishes.
 */
using System;

using UnityEngine;

namespace BattleLogic
{
/// <summary>
/// 结算帧动画
/// </summary>
public class FrameAnimation : MonoBehaviour
{
	public string StartMovieName = string.Empty;//每一帧图片的前缀(文件名)
	public int StartFrameCount = 0;//帧数
	public string DefeatMovieName = string.Empty;//失败结算的文件名
	public int DefeatFrameCount = 0;
	public string VictoryMovieName = string.Empty;//胜利结算的文件名
	public int VictoryFrameCount = 0;
	public float fps = 10.0f;//每秒播放的帧率

    public bool IsStart=false;//片头动画开关(暂时用不到)
	public AudioClip VictoryMusic;	//胜利音乐
	public AudioClip DefeatMusic;	//失败音乐
    private UnityEngine.Object[] anim;//播放的动画序列
    private int nowFram = 0;//当前图片ID
    private int mFrameCount;//帧数
	/// <summary>
	/// Seconds gathered since the last frame swap; it is reset to 0 on each swap, so time left over
	/// past the interval is dropped.
	/// </summary>
	private float time=0.0f;
	
	private Texture _resultTexture;
	private string _resutltTextrueName;	//结算动画名称
	
	private bool _isBattleEnded=false;
	
	/// <summary>
	/// Set once the result sequence reaches its last frame; DrawAnimation then returns at once and
	/// the last frame stays on screen.
	/// </summary>
	private bool _stopPlay=false;

    void Start()
    {
        if (anim == null && IsStart)
        {

            mFrameCount = StartFrameCount;//开始播放的帧数
            nowFram = 0;
            time = 0.0f;
        }

    }
    //需要动态加载，刷新内存
    void Update()
    {
		Debug.LogError("????");
        DrawAnimation();
    }

	//通过这个属性控制播放动画
	public bool BattleResult
	{
		set
		{
			if(value)
			{
				//胜利
				_resutltTextrueName = VictoryMovieName;
            	mFrameCount = VictoryFrameCount;//帧数
				// Uses the AudioSource reached through Unity's audio shortcut, so one must be
				// attached to this object.
				audio.clip = VictoryMusic;
				audio.Play();
			}
			else
			{
				//失败
				_resutltTextrueName = DefeatMovieName;
            	mFrameCount = DefeatFrameCount;//帧数
				audio.clip = DefeatMusic;
				audio.Play();
			}
			// Restarting at frame 0 with no elapsed time means the first frame, numbered 1,
			// appears one interval after this setter runs.
			nowFram = 0;
            time = 0.0f;
			_isBattleEnded = true;
		}
	}
	
    void DrawAnimation()
	{
		if(_stopPlay)
		{
			return;
		}
		
        if (IsStart)	//新的动画开始，暂时不用
        {
			
			UITexture uit = this.GetComponent<UITexture>();
			if (uit)
	        {
	
	            time += Time.deltaTime;
	            if (time >= 1.0 / fps)
	            {
	
	                nowFram++;
	
	                Texture oldTxt = uit.mainTexture;
	                Texture newTxt = Resources.Load(StartMovieName + nowFram, typeof(Texture)) as Texture;
	                uit.mainTexture = newTxt;
	                if (oldTxt != null)
	                {
	                    oldTxt = null;
	                    Resources.UnloadUnusedAssets();
	                }
	
	                time = 0f;
	                if (nowFram >= mFrameCount)
	                {
	                    Destroy(gameObject);
	                }
	
	            }
	        }
        }
		else
		{
			if(!_isBattleEnded)
			{
				return;
			}
			
			UITexture uit = this.GetComponent<UITexture>();
			if (uit)
	        {
	
	            time += Time.deltaTime;
	            // At fps 10 the interval is 0.1 s; the counter is raised before loading, so a
	            // count of 12 shows name1 through name12 and then stops.
	            if (time >= 1.0 / fps)
	            {
	
	                nowFram++;
	
	                Texture oldTxt = uit.mainTexture;
	                Texture newTxt = Resources.Load(_resutltTextrueName + nowFram, typeof(Texture)) as Texture;
	                uit.mainTexture = newTxt;
	                if (oldTxt != null)
	                {
	                    oldTxt = null;
	                    Resources.UnloadUnusedAssets();
	                }
	
	                time = 0f;
	                if (nowFram >= mFrameCount)
	                {
						_stopPlay = true;
	                }
	
	            }
	        }
		}

    }

}
}
