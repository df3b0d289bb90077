/*
 * Plays the opening story before role creation. ShowFirstPlot instantiates the prefab under a
 * given parent and calls InitFirstPlot, which plays the voice clip loaded in Awake and starts
 * plotTx typing the opening line. Start builds a fixed seven-entry dialogue list. A click while
 * the text is still typing only reveals the whole line; a click after it finishes stops the audio,
 * swaps plot1 for plot2 and hands the list to StoryBattleDialogCtrl. When that dialogue ends, its
 * callback destroys this object, sends custom event 5 and asks the marked RoleCreateNew scene to
 * play its first sound.
 */
using UnityEngine;
using System.Collections.Generic;

public class FirstPlot : MonoBehaviour
{

	public GameObject plot1;
	public GameObject plot2;
	
	/// <summary>
	/// Dialogue shown after the intro text; it is built once in Start and passed whole to
	/// StoryBattleDialogCtrl.
	/// </summary>
	List<StoryBattleData> talkContens;
	
	public ShowPlotText plotTx;
	
	private AudioClip audioPlot;
	
	void Awake ()
	{
		SoundSystem.GetInstance().setBackMusic("非战斗音乐");
		
		// The clip is loaded in Awake so it is ready when InitFirstPlot runs right after
		// instantiation.
		string soundName = "BuildOut/Sounds/guideAndStory/" + Strings.FirstPlotAudioName1._ ();
		AudioClip sound = ResourceLoader.LoadSoundFromBuffer(soundName);;
		audioPlot = sound;
	}

	private RoleCreateScene _parentCtrl;
	
	private bool _isInPlot1 = true;

	void Start ()
	{
		Common.SetCustEvent(4);
		
		if (talkContens == null)
        {
            talkContens = new List<StoryBattleData>();
        
            // Entries alternate enemy and self lines, each pairing a step text with the matching
            // nickname and voice index, so the Add order below is the order in which they play.
            StoryBattleData readyTalk = StoryBattleData.CreateStoryDataForEnemy(Strings.FirstPlotStep1._(), "cs13.jpg", Strings.FirstPlotNickName[1]._(), StoryBattleData.BattleTime.InitRole, Strings.FirstPlotAudioName[0]._());
            StoryBattleData selfTalk1 = StoryBattleData.CreateStoryDataForSelf(Strings.FirstPlotStep2._(), 0, Strings.FirstPlotNickName[0]._(), StoryBattleData.BattleTime.InitRole, Strings.FirstPlotAudioName[1]._());
            StoryBattleData enemyTalk1 = StoryBattleData.CreateStoryDataForEnemy(Strings.FirstPlotStep3._(), "cs13.jpg", Strings.FirstPlotNickName[1]._(), StoryBattleData.BattleTime.InitRole, Strings.FirstPlotAudioName[2]._());
            StoryBattleData selfTalk2 = StoryBattleData.CreateStoryDataForSelf(Strings.FirstPlotStep4._(), 0, Strings.FirstPlotNickName[0]._(), StoryBattleData.BattleTime.InitRole, Strings.FirstPlotAudioName[3]._());
            StoryBattleData enemyTalk2 = StoryBattleData.CreateStoryDataForEnemy(Strings.FirstPlotStep5._(), "cs13.jpg", Strings.FirstPlotNickName[1]._(), StoryBattleData.BattleTime.InitRole, Strings.FirstPlotAudioName[4]._());
            StoryBattleData selfTalk3 = StoryBattleData.CreateStoryDataForSelf(Strings.FirstPlotStep6._(), 0, Strings.FirstPlotNickName[0]._(), StoryBattleData.BattleTime.InitRole, Strings.FirstPlotAudioName[5]._());
            StoryBattleData enemyTalk3 = StoryBattleData.CreateStoryDataForEnemy(Strings.FirstPlotStep7._(), "cs13.jpg", Strings.FirstPlotNickName[1]._(), StoryBattleData.BattleTime.InitRole, Strings.FirstPlotAudioName[6]._());

            // steps
            talkContens.Add(readyTalk);
            talkContens.Add(selfTalk1);
            talkContens.Add(enemyTalk1);
            talkContens.Add(selfTalk2);
            talkContens.Add(enemyTalk2);
            talkContens.Add(selfTalk3);
            talkContens.Add(enemyTalk3);
        }
	}
	
	void Update ()
	{
		
	}
	
	public static void ShowFirstPlot(Transform parent, RoleCreateScene parentCtrl)
	{
		GameObject go = Instantiate(Resources.Load("ScenePrefabs/logon/FirstPlot")) as GameObject;
		Transform goT = go.transform;
		goT.parent = parent;
		goT.localPosition = Vector3.zero;
		goT.localScale = Vector3.one;
		FirstPlot firstPlot = go.GetComponent<FirstPlot>();
		firstPlot.InitFirstPlot(parentCtrl);
	}
	
	void InitFirstPlot(RoleCreateScene parentCrrl)
	{
		_parentCtrl = parentCrrl;
		
		// No clip is played when loading returned null or sound effects are switched off.
		if(audioPlot!=null &&SoundSystem.GetInstance().IsEnableSoundEffect)
		{
			audio.clip = audioPlot;
			audio.Play();
		}
		
		string initTalk = Strings.FirstPlotBegin._();
		
		plotTx.content = initTalk;
		plotTx.beginShowContent = true;
	}
	
	void OnClickPlot1()
	{
		// While the text is typing, a click completes it and returns; only a later click advances
		// to the dialogue.
		if(plotTx.hasFinished == false)
		{
			plotTx.showAll = true;
			return;
		}
		
		// 音乐
		audio.Stop();
		
		plot1.SetActive(false);
		_isInPlot1 = false;
		plot2.SetActive(true);

        StoryBattleDialogCtrl.ShowStoryBattleDialog(talkContens, delegate
        {
			Destroy(this.gameObject);
			Common.SetCustEvent(5);
            GameObject roleCreateMarkObj = ObjectManage.GetMarkObject("RoleCreateNew");

            if (roleCreateMarkObj != null)
            {
                roleCreateMarkObj.GetComponent<RoleCreateScene>().PlayFirstSound();
            }
        });
	}
}
