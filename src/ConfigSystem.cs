/*
 * Loads config.json once into a dictionary through a lazily created instance and answers string
 * lookups of numbered parameters per key; Reset drops the instance so the next access reloads the
 * file.
 */
using UnityEngine;
using System.Collections.Generic;


public class ConfigSystem 
{
	private Dictionary<string,object> _dicConfig;
	public ConfigSystem()
	{
		_dicConfig = DataService.GetData ("config.json") as Dictionary<string,object>;
	}
	private static ConfigSystem _instance = null;
	/// <summary>
	/// 获取配置
	/// </summary>
	/// <returns>The instance.</returns>
	public static ConfigSystem GetInstance()
	{
		if (_instance == null) 
		{
			_instance = new ConfigSystem ();
		}
		return _instance;
	}

	public static void Reset()
	{
		_instance = null;
	}
	/// <summary>
	/// 获取某个key的config信息
	/// </summary>
	/// <returns>The param by key.</returns>
	/// <param name="key">Key.</param>
	public string GetParamByKey(string key)
	{
		return GetParamByKey (key,0);
	}

	public string GetParamByKey(string key,int paramIndex)
	{
		if (!_dicConfig.ContainsKey(key))
		{
			Debug.LogError ("config表中没有此key:"+key);
			return null;
		}
		Dictionary<string,object> info = _dicConfig[key] as Dictionary<string,object>;
		//在协议文档里面，_info对应的值“param1”对应到0~4参数
		return info["param"+(paramIndex+1)].ToString();
	}

	//replay book :  0 -- close; 1 -- open
	public static bool isOpenReplay{
		get{
			
			// Replay is on only when OpenVideo's param1 is exactly "1".
			return GetInstance ().GetParamByKey ("OpenVideo") == "1";
		}
	}
}
