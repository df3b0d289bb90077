/*
 * Holds both sides' force groups for one battle and hands out their reserve cards as replacements.
 * Init must run first: it caches each side's reserve cards as lists, empty when a group is null,
 * and stores the value read through enemyBufang. GetTiBuCards then drains those lists from the
 * front, HasYuanjunLive reports whether any remain, and IsYuanjun checks the group itself. The
 * shared instance comes from inst.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleHelperShili
{
	private ShiliGroupModel _shiliGroupSelf;
	private ShiliGroupModel _shiliGroupEnemy;
	
	private List<CardModel> _listYuanjunSelf;
	private List<CardModel> _listYuanjunEnemy;
	
	private int _enemyBufang;
	
	static BattleHelperShili _inst = null;
	
	public BattleHelperShili()
	{
		
	}
	
	public bool HasYuanjunLive(bool isSelf)
	{
		List<CardModel> lsit = isSelf ? _listYuanjunSelf : _listYuanjunEnemy;
		
		return lsit.Count > 0;
	}
	
	public ShiliGroupModel shiliGroupSelf
	{
		get { return _shiliGroupSelf; }
	}
	public ShiliGroupModel shiliGroupEnemy
	{
		get { return _shiliGroupEnemy; }
	}
	
	public int enemyBufang
	{
		get { return _enemyBufang; }
	}
	
	public static BattleHelperShili inst
	{
		get
		{
			if (_inst == null)
			{
				_inst = new BattleHelperShili();
			}
			
			return _inst;
		}
	}
	
	public void Init(ShiliGroupModel groupSelf, ShiliGroupModel groupEnemy, int enemyBufang)
	{
		_shiliGroupSelf = groupSelf;
		_shiliGroupEnemy = groupEnemy;
		
		_listYuanjunSelf =	 _shiliGroupSelf != null ? _shiliGroupSelf.groupYuanjun.GetCardModelListWithoutNull() : new List<CardModel>();
		_listYuanjunEnemy = _shiliGroupEnemy != null ? _shiliGroupEnemy.groupYuanjun.GetCardModelListWithoutNull() : new List<CardModel>();
		
		_enemyBufang = enemyBufang;
	}
	
	/// <summary>
	/// Takes up to needCount cards from the front and removes them: with 5 left and needCount 3 it
	/// returns the first 3 and leaves 2; with needCount 7 it returns all 5 and empties the list.
	/// </summary>
	public List<CardModel> GetTiBuCards(bool isSelf, int needCount)
	{
		List<CardModel> list = isSelf ? _listYuanjunSelf : _listYuanjunEnemy;
		
		int realCount = Mathf.Min(list.Count, needCount);
		
		List<CardModel> result = list.GetRange(0, realCount);
		
		list.RemoveRange(0, realCount);
		
		return result;
	}
	
	/// <summary>
	/// Looks in the group, not the drained list, so a card already handed out by GetTiBuCards still
	/// counts; a null group gives false.
	/// </summary>
	public bool IsYuanjun(bool isSelf, int pcid)
	{
		CardGroupModel group = null;
		
		if (isSelf)
		{
			if (_shiliGroupSelf != null)
			{
				group = _shiliGroupSelf.groupYuanjun;
			}
		}
		else
		{
			if (_shiliGroupEnemy != null)
			{
				group = _shiliGroupEnemy.groupYuanjun;
			}
		}
		
		if (group == null)
		{
			return false;
		}
		
		return group.ContainsCard(pcid, false);
	}
}
