/*
 * Defines a reward record read from a dictionary and a shared holder for a list of rewards.
 * RewardModel converts each known key it finds with Convert.ToInt32 and leaves absent ones at 0.
 * DailyAwardSystem lazily creates one instance whose list starts empty and is returned by
 * reference, so changes through it reach every later caller.
 */
using UnityEngine;
using System;
using System.IO.Compression;
using System.Collections.Generic;

public class RewardModel
{
	public int card_id;
	public int daobi;
	public int liangcao;
	public int soul;
	public int tongqian;
	public int exp;
	public int id;
	public RewardModel(Dictionary<string, object> dic, int id = 0)
	{
		if(dic.ContainsKey("card_id"))
		{
			card_id = Convert.ToInt32(dic["card_id"]);
		}
		if(dic.ContainsKey("daobi"))
		{
			daobi = Convert.ToInt32(dic["daobi"]);
		}
		if(dic.ContainsKey("liangcao"))
		{
			liangcao = Convert.ToInt32(dic["liangcao"]);
		}
		if(dic.ContainsKey("soul"))
		{
			soul = Convert.ToInt32(dic["soul"]);
		}
		if(dic.ContainsKey("tongqian"))
		{
			tongqian = Convert.ToInt32(dic["tongqian"]);
		}
		if(dic.ContainsKey("exp"))
		{
			exp = Convert.ToInt32(dic["exp"]);
		}
		this.id = id;
	}
}
//=================================================
public class DailyAwardSystem 
{
	private static DailyAwardSystem AS;
	private List<RewardModel> AwardList;
	
	private DailyAwardSystem()
	{
		AwardList = new List<RewardModel>();
	}
	
	
	public List<RewardModel> GetAwardsList()
	{
		return AwardList;
	}

	public static DailyAwardSystem GetInstance()
	{
		if (AS == null)
		{
			AS = new DailyAwardSystem ();
		}
		return AS;
	}
}
