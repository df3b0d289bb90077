/*
 * Displays one saved replay. ReplayItemData turns a BattleRecord into display values, and
 * ReplayItemCtrl shows them and handles the play and delete buttons. After a delete it tells its
 * ReplayCtrl to lay out the list again.
 */
using UnityEngine;
using System;
using BattleLogic;


public class ReplayItemData
{
	public int BattleId;
	public string BattleType;
	public string RedPlayerName;
	public string BluePlayerName;
	public bool IsVictory;
	public int Duration;
	public BattleRecord Record;
	public ReplayItemData(BattleRecord record)
	{
		Record = record;
		RedPlayerName = record.ReplayRedPlayerName;
		BluePlayerName = record.ReplayBluePlayerName;
		IsVictory = record.RelayResult;
		int idx= (int)record.ReplayLevelModel.battleType;
		// Uses the battleType enum's integer value as an index into Strings.BattleTypeName. An
		// index past the end of that array gives an empty string.
		BattleType = (Strings.BattleTypeName.Length>idx)? Strings._(Strings.BattleTypeName[idx]):string.Empty;
		BattleId = record.ReplayLevelModel.BattleId;
		// Converts recorded fixed steps to whole seconds, truncating: 1500 steps at 0.02 s give
		// 30.
		Duration = (int)(record.ReplayBattleCompleteTime * Time.fixedDeltaTime);
	}
}

public class ReplayItemCtrl : MonoBehaviour
{
	public ReplayCtrl ParentCtrl;
	int _battleId;

	public UILabel RedPlayername;
    public UILabel BluePlayerName;
    public UILabel BattleType;
    public UILabel Result;
    public UILabel Duration;
	public UILabel RecordDate;
	
	private ReplayItemData _data;

    // Use this for initialization
    void Start()
    {

    }

   void PlayBtnClick(GameObject go)
    {
		
		EnterBattleHelper.ReplayBattle( SceneManager.GetInstance().CurSceneCmd, _data.Record);
    }

    void DelBtnClick(GameObject go)
    {
		FileHelper.delete(_data.Record.FileName);
		// The row is hidden before Reposition because Destroy only takes effect at the end of the
		// frame.
		this.gameObject.SetActive(false);
		ParentCtrl.Reposition();
		GameObject.Destroy(this.gameObject);
    }
	
	public void setData(BattleRecord record)
	{
		_data = new ReplayItemData(record);
		_battleId = _data.BattleId;
        BattleType.text = _data.BattleType;
        RedPlayername.text = _data.RedPlayerName;
        BluePlayerName.text = _data.BluePlayerName;
		Result.text = _data.IsVictory ? Strings._(Strings.RedCampVictory) : Strings._(Strings.BlueCampVictoy);
		Result.color= _data.IsVictory ? new Color(1f, 0.45882353f, 0.38431373f) :  new Color(0.47058824f, 0.7490196f, 0.90588236f);
		Duration.text = _data.Duration.ToString();

		// Records with Version 0 or less show 00-00-00 instead of RecordDate.
		if (record.Version>0)
		{
			RecordDate.text = record.RecordDate;
		}
		else
		{
			RecordDate.text = "00-00-00";
		}
	}
}
