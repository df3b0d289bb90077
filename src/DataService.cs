/*
 * Loads the game's JSON config tables and answers lookups on them. LoadAllJsons walks
 * mJsonsMaybeUpdate and decrypts each file from the download folder's jsons directory via
 * DataModule. It parses each file with EDJson.Json.Deserialize and stores the result in LocalJson
 * under its file name. GetData and GetResourcesData then read from that shared dictionary, so they
 * return nothing useful until loading has run. Separately, version.json is compared against a
 * remote version string to decide on updates. There are also helpers that walk the StreamingAssets
 * folders to build or search file path lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Text;
using Jsons = System.Collections.Generic.Dictionary<string, object>;


public static class DataService
{

    /// <summary>
    /// The order here is the load order in LoadAllJsons. Each entry is both a file name under the
    /// jsons download folder and the key later used in LocalJson.
    /// </summary>
    private static ArrayList initJsonsMaybeUpdate()
    {
        ArrayList _mJsonsMaybeUpdate = new ArrayList(){"version.json", 
                                    "logon_server.json", 
                                    "card.json", 
                                    "monster_pool_zhengzhan.json",  
                                    "monster_envir_zhengzhan.json",
                                    "monster_pool_copy.json",  
                                    "monster_envir_copy.json",
                                    "monster_pool_fief.json",  
                                    "monster_envir_fief.json",
                                    "army_kind.json",                                    
                                    "army_attribute.json",  
                                    "passive_skill.json",  
                                    "passive_skill_strength.json",
                                    "card_package.json",     
                                    "activity.json", 
                                    "names.json",  
                                    "names_shili.json",  
                                    "chapter_bonus.json",
                                    "config.json",  
                                    "off_string.json", 
                                    "levels.json",  
                                    "battle_environment.json", 
                                    "endless_level.json",  
                                    "level_envirs.json",  
                                    "copy.json",  
                                    "copy_chapter.json",  
                                    "battle_chapter.json",  
                                    "chapter_level.json",  
                                    "chapter_copy.json",  
                                    "reel_chapter.json",  
                                    "copy_reel_chapter.json", 
                                    "effect_path.json",  
                                    "sound_path.json", 
                                    "t_lv_open.json", 
                                    "hangup.json", 
                                    "battle_card.json",  
                                    "copy_envirs.json",  
                                    "debris.json",
                                    "mystery_card_lib.json",  
                                    "vip.json",  
                                    "vip_package.json",  
                                    "privilege_value.json",
                                    "vip_privilege.json", 
                                    "first_recharge_reward.json",  
                                    "help.json",  
                                    "skill_affect.json",  
                                    "yuanfen.json", 
                                    "resources_info.json",  
                                    "grow.json",  
                                    "army_restrain.json",
                                    "battle_event_envir.json",  
                                    "battle_event_pool.json"
                                    , "camp_addition.json"
                                    , "skill.json"
                                    , "skill_strength.json"
                                    , "string_language.json"
                                    , "zhiyuan_award.json"
                                    , "battle_envir_jinnang.json"
									, "card_juexing.json"
                                    , "exchange_rate.json"
                                    , "replace_string.json"
                                    , "equipment.json"
                                    , "equipment_rarity.json"
                                    , "equipment_type.json"
                                    , "equipment_rebrith_cost.json"
                                    , "equipment_strengthen_cost.json"
                                    , "equipment_max_str_juexing.json"
                                    , "equipment_juexing_cost.json"
                                    ,"equipment_debris_num_need.json"
                                    , "equipment_fight.json"
                                    , "equipment_melt.json"
                                    , "hungupcampadd.json"
                                    , "equipment_rebrith_resource_type.json"
                                    };
        return _mJsonsMaybeUpdate;
    }

    public static ArrayList filesNeedToUpdate;

	public static ArrayList mJsonsMaybeUpdate = initJsonsMaybeUpdate();

    /// <summary>
    /// Keys are file names including ".json". Values are whatever EDJson.Json.Deserialize returned,
    /// usually cast with "as Jsons" by callers.
    /// </summary>
    public static Jsons LocalJson = new Jsons();

	/// <summary>
	/// Set to true once the loop ends, even if some listed files were missing and skipped.
	/// </summary>
	public static bool hasLoadAllJsons = false;

    /// <summary>
    /// -1 marks "not read yet" for the lazy fenghuangId property.
    /// </summary>
    private static int _fenghuangId = -1;

    //--------------------------------------------------------------------------------------
    
    public static object GetData(string localName)
    {
        // Returns null for a name that is unknown or not yet loaded rather than throwing, so "as"
        // casts on the result also yield null.
        if (LocalJson.ContainsKey(localName))
        {
            return LocalJson[localName];
        }
        return null;
    }

    public static string LoadJson(string jsonName)
    {
        string jsonPath = DataDef.DownloadDir + "/jsons/" + jsonName;

        if (!File.Exists(jsonPath))
        {
            Debug.LogError("不存在此文件，返回null! 文件路径：" + jsonPath);
            return null;
        }

        // Exceptions from decryption or a short file propagate from ReadFileAndDecrypt unhandled.
        // Only a missing file gives null.
        return DataModule.ReadFileAndDecrypt(jsonPath);
    }   

    public static void LoadAllJsons()
    {
        

		// Dictionary.Add throws ArgumentException on a key already present. A second call without
		// clearing LocalJson therefore stops at the first file that loaded before.
		foreach (string jsonName in mJsonsMaybeUpdate ) {
			string jsonStr = LoadJson (jsonName);
			if (null != jsonStr) {
				object FullJSON = EDJson.Json.Deserialize (jsonStr);
				LocalJson.Add (jsonName, FullJSON);
			} else {
				// A missing file is logged and skipped, leaving no entry, so GetData returns null
				// for that name.
				Debug.LogError("没有此文件！jsonName:" + jsonName);
			}
		}

		hasLoadAllJsons = true;
    }

	public static void DeleteAllUserFiles()
	{
		// Only top-level files are removed before the folder itself. A subfolder under LocalData
		// makes the final Directory.Delete throw.
		DataModule.DeleteAllFiles(DataDef.PersistStreamAssetsPath + "/LocalData/");
	}
		
	public static void DeleteAllConfigJsons()
	{
		DataModule.DeleteAllFiles(DataDef.DownloadDir + "/jsons/");
	}

    public static string getLocalVestion()
    {
        //json的文件名字
        string jsonName = "version.json";
        string versionPath = DataDef.DownloadDir + "/jsons/" + jsonName;
        Debug.Log(versionPath);
        // The file is checked here so that a missing version file returns null quietly instead of
        // being logged by LoadJson.
        if (!File.Exists(versionPath))
        {
            return null;
        }

        Jsons FullJSON;
        try
        {
            string jsonStr = LoadJson(jsonName);
            // A missing "versions" key throws KeyNotFoundException, and a non-object root makes
            // FullJSON null. Both, like decryption errors, land in the catch and return null.
            FullJSON = EDJson.Json.Deserialize(jsonStr) as Jsons;
            string vesion = FullJSON["versions"].ToString();

            return vesion;

        }
        catch (Exception ex)
        {
            Debug.LogError(ex.StackTrace);
            return null;
        }
    }

    /// <summary>
    /// 比较是否服务器上已经更新
    /// </summary>
    /// <param name="sRemoteVer"></param>
    /// <returns>服务器有更新则返回true,否则返回false</returns>
    public static bool ShouldUpdate(string sRemoteVer)
    {                
        string sLocalVer = getLocalVestion();

        // No readable local version, for example on first install or after DeleteAllConfigJsons,
        // always forces an update.
        if (sLocalVer == null)
        {
            Debug.Log("ShouldUpdate Log: not find local version file so the app need to update ... ");
            return true;
        }

        // Exact string comparison with no numeric parsing, so "1.0" against "1.00" counts as an
        // update.
        if (sRemoteVer == sLocalVer)
        {
            Debug.Log("ShouldUpdate Log: Version of the match!");
            return false;
        }
        else
        {
            Debug.Log("ShouldUpdate Log: need to update . localVersion:" + sLocalVer + "  remoteVersion:" + sRemoteVer);
            return true;
        }
    }

	public static void getAllStreamingFullPathByDigui(string path, List<string> fullPaths)
	{
		// Directory.GetFiles and GetDirectories throw DirectoryNotFoundException if the folder
		// does not exist.
		path += @"/";
		string[] files = Directory.GetFiles(path);
		string[] dirs = Directory.GetDirectories(path);
		for (int i = 0;i < files.Length;i++)
		{
			string ext = Path.GetExtension(files[i]);
			// Extension matching is case-sensitive, so "ICON.PNG" is skipped. Files of a folder
			// are added before those of its subfolders, depth-first.
			if (ext == ".png" || ext == ".jpg" || ext == ".bmp" || ext == ".json")
			{
				fullPaths.Add(files[i]);
			}	
		}

		for (int i = 0;i < dirs.Length;i++)
		{
			getAllStreamingFullPathByDigui(dirs[i], fullPaths);	
		}
	}

	public static void makeAllStreamingFullPath()
	{
		List<string> fullPaths = new List<string>();
		string strsToWrite = string.Empty;

        getAllStreamingFullPathByDigui(DataDef.StreamAssetsPathIO + @"/BuildOut", fullPaths);

        for (int i = 0; i < fullPaths.Count; i++)
		{
            // Replace removes the BuildOut prefix wherever it appears, leaving paths relative to
            // that folder.
            fullPaths[i] = fullPaths[i].Replace(DataDef.StreamAssetsPathIO + @"/BuildOut", "");
			strsToWrite += fullPaths[i];
			// Paths are joined with "#" and no trailing separator, so three paths give "A#B#C". If
			// no files are found, an empty file is written.
			if (i != fullPaths.Count - 1)
			{
				strsToWrite += "#"; 
			}
		}

		string outputFile = DataDef.StreamAssetsPathIO + @"/BuildIn/configs/paths_config.txt";

		DataModule.WriteToFile(outputFile, Encoding.UTF8.GetBytes(strsToWrite));
	}

	/// <summary>
	/// Searches the given folder first, then each subfolder depth-first, and returns the first
	/// match. It returns string.Empty, not null, when nothing is found.
	/// </summary>
	public static string queryFullPath(string path, string file)
	{
		path += @"/";
		if (File.Exists(path + file))
		{
			return (path + file);
		}
		else
		{
			string[] dirs = Directory.GetDirectories(path);

			for (int i = 0;i < dirs.Length;i++)
			{
				string ret = queryFullPath(dirs[i], file);
				if (ret != string.Empty)
				{
					return ret;
				}
			}
		}

		return string.Empty;
	}


    /// <summary>
    /// 利用资源类型和ID,来获取具体资源的数据
    /// </summary>
    public static ResourceData GetResourcesData(AwardType type, int id)
    {
        int iType = (int)type;

        // Requires LoadAllJsons to have loaded resources_info.json. Otherwise jsonFile is null and
        // ContainsKey throws NullReferenceException.
        Jsons jsonFile = GetData("resources_info.json") as Jsons;
        if (jsonFile.ContainsKey(iType.ToString()))
        {
            Jsons detailResources = jsonFile[iType.ToString()] as Jsons;

            foreach (KeyValuePair<string, object> dd in detailResources )
            {
                // int.Parse throws FormatException if any inner key is not an integer.
                int key = int.Parse(dd.Key );
                // Key -1 is a wildcard matching every id. The first match in the dictionary's
                // enumeration order wins, so a -1 entry listed before the exact id shadows it.
                if (key == -1 || key == id)
                {
                    // The entry must be a list of at least six values in the order name, desc,
                    // img, param, forward, forwardDesc. Fewer values throw
                    // ArgumentOutOfRangeException.
                    List<object> list = dd.Value as List<object>;
                    
                    int i = 0;
                    string name = list[i++].ToString();
                    string desc = list[i++].ToString();
                    string img = list[i++].ToString();
                    string param = list[i++].ToString();
                    string forward = list[i++].ToString();
                    string forwardDesc = list[i++].ToString();

                    // The caller's id is stored, not the matched key, so a wildcard match still
                    // reports the requested id.
                    return new ResourceData(iType, id, name, desc, img, param, forward, forwardDesc);
                }
            }
        }

        // An id of 0 returns null without logging.
        if (id != 0)
        {
            Debug.LogError("err! 没有找到此ID的资源:" + iType + "," + id);
        }
        return null;
    }

    public static int fenghuangId
    {
        get
        {
            // The config value is read and parsed once, then cached. If the configured value is
            // itself -1, it is re-read on every access.
            if (_fenghuangId == -1)
            {
                _fenghuangId = int.Parse(ConfigSystem.GetInstance().GetParamByKey("card_id_material"));
            }

            return _fenghuangId;
        }
    }

    //--------------------------------------------------------------------------------------

};

/// <summary>
/// Flat record for one entry of resources_info.json, built by GetResourcesData.
/// </summary>
public class ResourceData
{
    public int type;
    public int id;
    public string name;
    public string desc;
    public string img;
    public string param;
    public string forward;
    public string forwardDesc;

    public ResourceData(int type_, int id_, string name_, string desc_, string img_, string param_, string forward_, string forward_desc_)
    {
        type = type_;
        id = id_;
        // Trim throws on null. GetResourcesData passes ToString results, which are non-null.
        name = name_.Trim();

        desc = desc_.Trim();
        img = img_.Trim();
        param = param_.Trim();
        forward = forward_.Trim();
        forwardDesc = forward_desc_.Trim();
    }
}
