/*
 * Keeps a string key/value store in two JSON files under DataDef.PersistStreamAssetsPath +
 * "/LocalData/": public.json, shared by all players, and a private file named from the current
 * player ID. Every public method calls init first. init reloads only when the player ID differs
 * from the last one loaded, so a player switch swaps the private table. Set and Remove rewrite the
 * whole affected file after every change.
 */
using System.Collections;
using UnityEngine;
using System.IO;
using EDJson;

public static class Cookie
{
	private const string PUBLIC_COOKIE_NAME="public.json";
	private static Hashtable _htPublic=new Hashtable();
	private static Hashtable _htPrivate=new Hashtable();
	private static int initPid=-1;
	
	private static string _fullLocalPathPublic;
	private static string _fullLocalPathPrivate;

	private static void init()
	{
		// initPid starts at -1, so the first call always loads. Later calls for the same ID, say
		// 1234, return at once without touching disk.
		int pid=RoleData.Own().PlayerID;
		
		if(initPid==pid)
			return;
		
		initPid=pid;

		_htPrivate.Clear();
		
		try{
			string publicName=PUBLIC_COOKIE_NAME;
			
			if(pid==0){
				Debug.Log("cookie init error! 如果是战斗测试则正常。");
			}

			string private_cookie_name="user"+pid+".json";
			
			string ttt_Secure= DataDef.PersistStreamAssetsPath+"/LocalData/";
			_fullLocalPathPublic= ttt_Secure+ publicName;
			
			_fullLocalPathPrivate= ttt_Secure+ private_cookie_name;
			
			// A missing file is seeded with one placeholder pair so that reading and decoding
			// always find an object.
			if(!File.Exists(_fullLocalPathPublic))
			{
				FileHelper.Write(_fullLocalPathPublic, "{\"KEY\":\"VALUE\"}");
			}

			if(!File.Exists(_fullLocalPathPrivate))
			{
				FileHelper.Write(_fullLocalPathPrivate, "{\"KEY\":\"VALUE\"}");
			}


			string jsonPublic=read(true);
			string jsonPrivate=read(false);

			Hashtable hashPublic=Common.JsonDecode<Hashtable>(jsonPublic);
			Hashtable hashPrivate=Common.JsonDecode<Hashtable>(jsonPrivate);

			_htPublic=deepClone(hashPublic);
			_htPrivate=deepClone(hashPrivate);

		}
		catch(System.Exception ex){
			// Any failure while reading or decoding resets both tables to the single placeholder
			// pair and rewrites both files, which discards whatever they held.
			Debug.LogError(ex.Message + " ### " + ex.StackTrace);
			
			_htPrivate = new Hashtable();
			_htPrivate["KEY"]="VALUE";
			_htPublic = new Hashtable();
			_htPublic["KEY"]="VALUE";
			
			write(true);
			write(false);
		}
	}



	private static Hashtable deepClone(Hashtable ht){
		Hashtable newht = new Hashtable();
		// Keys and values are stored through ToString, so the string cast in Get holds for loaded
		// data. A JSON number 5 comes back as "5".
		foreach(object key in ht.Keys){
			newht.Add(key.ToString(), ht[key].ToString());
		}
		return newht;
	}

	private static Hashtable getHash(bool isPublic){
		return isPublic ? _htPublic : _htPrivate;
	}

	public static bool Exist(string key, bool isPublic = true){
		init();
		bool r = getHash(isPublic).ContainsKey(key);
		return r;
	}

	public static string Get(string key, bool isPublic = true){
		init();
		// The Hashtable indexer returns null for a missing key, so use Exist to tell an absent key
		// from a stored one.
		return (string)getHash(isPublic)[key];
	}


	public static void Set(string key, string _value, bool isPublic = true){
		init();
		
		Hashtable ht = getHash(isPublic);

		// The key is removed first because Hashtable.Add throws on a duplicate key.
		if(ht.ContainsKey(key)){
			ht.Remove(key);
		}
		ht.Add(key, _value);

		write(isPublic);

		Debug.Log("set cookie: key: " + key +  " value:" + _value + " isPublic: " + isPublic);
	}

	public static void Remove(string key, bool isPublic){
		init();

		Hashtable ht = getHash(isPublic);

		ht.Remove(key);

		write(isPublic);
	}





	private static string read(bool isPublic){
		string path = (isPublic) ? _fullLocalPathPublic : _fullLocalPathPrivate;
		string json = FileHelper.Read(path);

		return json;

	}




	private static void write(bool isPublic){
		string path = (isPublic) ? _fullLocalPathPublic : _fullLocalPathPrivate;
		
		Hashtable ht = getHash(isPublic);
		string json = Common.JsonEncode(ht);

		FileHelper.Write(path, json);
	}
}
