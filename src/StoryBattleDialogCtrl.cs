/*
 * Shows a list of story dialog entries during a battle, one entry per call. ShowStoryBattleDialog
 * stores the finish callback in a static field, creates and parents the dialog prefab, gives it
 * the list and shows the first entry. Each later ShowTalkDialog call, reached through
 * OnClickContinue, shows the next entry. When every entry has been shown, the callback runs and
 * the object destroys itself.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using BattleLogic;

/// <summary>
/// 战灵剧情战斗中对话。
/// </summary>
public class StoryBattleDialogCtrl : MonoBehaviour
{
	//红方（敌方）：	元神：faceGo_red   关卡boss：face_red
	//蓝方（玩家方）：	元神：faceGo_blue  主角：    face_blue
	public GameObject face_blue;
	public UILabel cardName_blue;
	public GameObject faceGo_blue;
	public GameObject face_red;
	public UILabel cardName_red;
	public GameObject faceGo_red;
	public UILabel storyContent;
	public List<StoryBattleData> storyBattleList;
	private int _dialogLength = 0; 	
	/// <summary>
	/// Index of the next entry to show. With three entries, the fourth ShowTalkDialog call ends the
	/// dialog.
	/// </summary>
	private int _counter = 0;

	public delegate void OnFinishedStory();
	/// <summary>
	/// Static, so the static entry method can set it before any instance exists; starting a second
	/// dialog replaces the first dialog's callback.
	/// </summary>
	public static OnFinishedStory onFinishedStory;

	private void Awake()
	{
        SceneManager.GetInstance().AddForwardDestroy(this.gameObject);
	}

	private void OnDestroy()
	{}

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	//静态方法，初始化，并启动剧情对话
	public static void ShowStoryBattleDialog(List<StoryBattleData> storyList, OnFinishedStory cb)
	{
		onFinishedStory = cb;
		// An empty list with a callback finishes at once and creates no prefab; with a null
		// callback the prefab is still made and ShowTalkDialog destroys it straight away, since 0
		// >= 0.
		if (storyList.Count == 0 && onFinishedStory != null)
        {
			Debug.Log("####剧情对话个数：" + storyList.Count);
            onFinishedStory();
            return;
        }

        GameObject storyBattleDialogPrefab = Instantiate(Resources.Load("ScenePrefabs/Common/StorybattleDialog")) as GameObject;
        Transform tran = storyBattleDialogPrefab.transform;
        tran.parent = ObjectManage.GetBaseObject("Panel").transform;
        tran.localPosition = Vector3.zero;

        StoryBattleDialogCtrl storyBattleDialogCtrl = storyBattleDialogPrefab.GetComponent<StoryBattleDialogCtrl>();
		storyBattleDialogCtrl.SetPosAndContent(storyList);
		storyBattleDialogCtrl.ShowTalkDialog();


	}

	//设置剧情对话开始与结束的判定
	public void SetPosAndContent(List<StoryBattleData> storyList)
	{
		storyBattleList = storyList;
		_dialogLength = storyList.Count;
		// Resetting here lets an existing instance replay a new list from its first entry.
		_counter = 0;
	}

	private void OnClickContinue()
	{
		// Stops the current entry's clip so it does not overlap the next one.
		audio.Stop();
		ShowTalkDialog();
	}

	public void ShowTalkDialog()
	{
		if (_counter >= _dialogLength)
		{
			if (onFinishedStory != null)
				onFinishedStory();

			DestroyGo();
			return;
		}

		StoryBattleData data = storyBattleList[_counter];
		
/*****显示对话者相关的***********************************************************************************************/		
		if (data.battleTime == StoryBattleTalkTime.ANY_TIME)
		{
			faceGo_red.SetActive(false);
			faceGo_blue.SetActive(false);
		}
		else if (data.faction == CardFaction.Red)
		{
			faceGo_blue.SetActive(false);
            TextureLoader.BeginLoad(face_red, "LordFigures/" + data.faceImg, true, 0.3f);
			cardName_red.text = data.name;
			faceGo_red.SetActive(true);	
		}
		else
		{
			faceGo_red.SetActive(false);
			cardName_blue.text = data.name;

            TextureLoader.BeginLoad(face_blue, "CardFaces/" + data.faceImg, true, 0.3f);

			faceGo_blue.SetActive(true);
		}
		
		transform.localScale = Vector3.one;
/*****播放音效相关的*************************************************************************************************/
		if (!string.IsNullOrEmpty(data.audioName))
		{
		    string strSoundName = "BuildOut/Sounds/guideAndStory/" + data.audioName.Trim();
            AudioClip audioClip = ResourceLoader.LoadSoundFromBuffer(strSoundName);
            // Plays only if the clip loaded and sound effects are enabled; otherwise it only logs,
            // and the text still shows.
            if (audioClip != null && SoundSystem.GetInstance().IsEnableSoundEffect)
			{
				audio.clip = audioClip; 
				audio.Play();
			}
			else
			{
				Debug.Log("音效关闭或者 err! 无此音效:" + data.audioName);
			}
		}
		
/*****显示对话内容相关的*********************************************************************************************/
		if (data.battleTime == StoryBattleTalkTime.ANY_TIME)
		{
			// NGUI colour tags: blue-faction names are shown in red, other factions in magenta,
			// and [-] ends the colour.
			if (data.faction == CardFaction.Blue)
			{
				storyContent.text = "[FF0000][" + data.name + "]: [-]\n" + data.desc;	
			}
			else
			{
				storyContent.text = "[FF00FF][" + data.name + "]: [-]\n" + data.desc;	
			}
		}
		else //开战前，开战后，结束前
		{
			storyContent.text = data.desc;
		}
		
		gameObject.SetActive(true);
		_counter++;
	}

	private void DestroyGo()
	{
		Destroy(gameObject);
	}
	
}
