/*
 * Turns the battle that just ran into a JSON replay string and back. StoreBattleRecord gathers the
 * following from static battle state: the random tables, level, player names, local city data and
 * card list; the per-key skill, death, position, damage and recover logs; and the timings and
 * result. ParseBattleRecord rebuilds those into a BattleRecord. StoreReplayToFile writes such a
 * string to a .rep file under the persistent replays folder, numbering local files with a counter
 * kept in a Cookie. LoadReplayData parses every .rep file there back into records, and
 * SplitArmiesByFactionFromInfoList splits a card list into red and blue CardModel lists.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using EDJson;
using UnityEngine;
using DataResource;
using System.Collections.Generic;

namespace BattleLogic
{
	public class BattleRecord
	{
		/// <summary>
		/// Written under the "version" key; a record parsed without that key gets Version 0, so it
		/// can be told apart from records written by StoreBattleRecord.
		/// </summary>
		public const int ReplayVersion = 1;
		
		/// <summary>
		/// Random number tables from ArmyManager, keyed by integers that ParseBattleRecord restores
		/// from the JSON object's string keys.
		/// </summary>
		public Dictionary<int, List<int>> ReplayRandomSerialTables;

		public LevelModel ReplayLevelModel;
		// The recorded battle's kind (its level's battle_type), which the replay's level gives up for Replay.
		public LevelModel.BattleType ReplayBattleType;

		public string ReplayRedPlayerName;
		public string ReplayBluePlayerName;

		/// <summary>
		/// The local player's battle data, rebuilt by PlayerBattleModel.Deserialize from the
		/// "LocalCityInfo" object.
		/// </summary>
		public PlayerBattleModel ReplayRedCityInfomation;

		public List<BattleCardInfo> ReplayBattleCardInfomation;

		/// <summary>
		/// Per-key event logs. The skill and death logs hold integers, while position, damage and
		/// recover entries are stored as strings and rebuilt through the PositionRecord,
		/// DamageRecord and RecoverRecord string constructors.
		/// </summary>
		public Dictionary<int, List<int>> ReplayIssueSkillRecords;
		public Dictionary<int, List<int>> ReplayDeadRecords;
		public Dictionary<int, List<PositionRecord>> ReplayPositionRecords;
		public Dictionary<int, List<DamageRecord>> ReplayDamageRecords;
		public Dictionary<int, List<RecoverRecord>> ReplayRecoverRecords;

		/// <summary>
		/// Copied from BattleFieldController's complete and retreat times; both keys must be
		/// present when parsing.
		/// </summary>
		public int ReplayBattleCompleteTime;
		public int ReplayDefeatRetreatTime;

		/// <summary>
		/// True when the red side won, parsed from the "True" or "False" text that bool.ToString
		/// produced when storing.
		/// </summary>
		public bool RelayResult;

		public int Version;

		/// <summary>
		/// Local time text of when the record was stored; a record without "record_date" gets the
		/// time it was parsed instead.
		/// </summary>
		public string RecordDate;

		/// <summary>
		/// Full path of the file the record came from, set only by LoadReplayData.
		/// </summary>
		public string FileName;
		public string FromSceneName;

		/// <summary>
		/// Next local replay number. StoreReplayToFile reloads it from the "local_battle_id" cookie
		/// when that exists, so the 1 only seeds the first save.
		/// </summary>
		private static int _battleId = 1;

		/// <summary>
		/// Stores the battle record.
		/// </summary>
		/// <returns>序列化后的字符串</returns>
		public static string StoreBattleRecord()
		{
			// Every entry is read from static collections the battle left behind, so the result
			// reflects whatever those hold at the moment of the call.
			Dictionary<string, object> info = new Dictionary<string, object>();

			//Random Table Data
			Dictionary<int, List<int>> randomTables = ArmyManager.DicRandomTables;
			info.Add("randomTables", randomTables);

			//Level Information
			LevelModel levelModel = LevelModel.CurrentLevel;
			// The level is written as its own serialized form and read back through
			// LevelModel.Deserialize.
			info.Add("levelInfo", levelModel.Serialize());

			//General Information
			info.Add("RedPlayerName", RoleData.Own().NickName);
			// The opposing side is named after the current level, not after a player.
			info.Add("BluePlayerName", LevelModel.CurrentLevel.Name);
			info.Add("LocalCityInfo", Logic.BattleDataManager.GetInstance().GetPlayBattleData().Serialize());

			//BattleCardInfo
			List<BattleCardInfo> cardInfos = LevelModel.CurrentLevel.listCardInfos;
			List<Dictionary<string, string>> infos = new List<Dictionary<string, string>>();
			// Cards are stored in list order as flat string dictionaries, and ParseBattleRecord
			// keeps that order.
			foreach (BattleCardInfo cardInfo in cardInfos)
			{
				infos.Add(cardInfo.Serialize());
			}
			info.Add("cardInfos", infos);

			//IssueSkill Events
			Dictionary<int, List<int>> issueSkillEvents = SkillController.DicIssueSkillRecords;
			info.Add("issueSkillEvents", issueSkillEvents);

			//Dead Events
			Dictionary<int, List<int>> deadEvents = ArmyManager.DicDeadRecords;
			info.Add("deadEvents", deadEvents);

			//Position records
			Dictionary<int, List<string>> positionRecords = CardController.DicPositionRecords;
			info.Add("positionRecords", positionRecords);

			//Damage records
			Dictionary<int, List<string>> damageRecords = CardController.DamageRecords;
			info.Add("damageRecords", damageRecords);

			//Recover records
			Dictionary<int, List<string>> recoverRecords = CardController.RecoverRecords;
			info.Add("recoverRecords", recoverRecords);

			//Time
			info.Add("retreatTime", BattleFieldController.DefeatRetreatTime);
			info.Add("battleCompleteTime", BattleFieldController.BattleCompleteTime);

			// Stored as text so ParseBattleRecord can read it back with bool.Parse.
			info.Add("result", BattleFieldController.IsRedVictory.ToString());

			info.Add("version", ReplayVersion);
			info.Add("record_date", DateTime.Now.ToLocalTime().ToString());

			string record = Json.Serialize(info);
			Debug.LogError(record.Length);
			return record;
		}

		/// <summary>
		/// Rebuilds a BattleRecord from text produced by StoreBattleRecord. A missing required key,
		/// a malformed number or a root that is not an object throws, and LoadReplayData catches
		/// that per file. Only the version and record_date keys may be absent, and only the
		/// position, damage and recover sections may be null.
		/// </summary>
		public static BattleRecord ParseBattleRecord(string battleRecords)
		{
			//Original Battle Records
			Dictionary<int, List<int>> randomTables = new Dictionary<int, List<int>>();

			LevelModel levelModel = new LevelModel();

			string nameRedUser = string.Empty;
			string nameBlueUser = string.Empty;
			PlayerBattleModel redCity = new PlayerBattleModel();

			List<BattleCardInfo> cardInfos = new List<BattleCardInfo>();

			Dictionary<int, List<int>> issueSkillEvents = new Dictionary<int, List<int>>();

			Dictionary<int, List<int>> deadEvents = new Dictionary<int, List<int>>();

			Dictionary<int, List<PositionRecord>> redPositionrecords =
				new Dictionary<int, List<PositionRecord>>();

			Dictionary<int, List<DamageRecord>> damageRecords =
				new Dictionary<int, List<DamageRecord>>();

			Dictionary<int, List<RecoverRecord>> recoverRecords =
				new Dictionary<int, List<RecoverRecord>>();

			// These -1 and false defaults are always overwritten below, because the time and
			// result keys are parsed unconditionally.
			var timeComplete = -1;
			var timeRetreat = -1;
			var isRedWin = false;

			var version = 1;

			var date = string.Empty;

			// JSON object keys come back as strings and numbers as boxed values, so each is read
			// through ToString and int.Parse. For example, a key "3" with the list [7, 12] becomes
			// randomTables[3] = {7, 12}.
			Dictionary<string, object> info = Json.Deserialize(battleRecords) as Dictionary<string, object>;

			//Random Tables
			Dictionary<string, object> sourceRandomTables = info["randomTables"] as Dictionary<string, object>;
			foreach (var reqKey in sourceRandomTables.Keys)
			{
				var key = int.Parse(reqKey);
				var logs = new List<int>();

				var jsonTables = sourceRandomTables[reqKey] as List<object>;
				foreach (var table in jsonTables)
				{
					logs.Add(int.Parse(table.ToString()));
				}

				randomTables.Add(key, logs);
			}

			//Level information
			Dictionary<string, object> sourceLevelInfo = info["levelInfo"] as Dictionary<string, object>;
			Dictionary<string, string> levelInfo = new Dictionary<string, string>();

			// LevelModel.Deserialize takes string values, so every level field is flattened to its
			// ToString text.
			foreach (var key in sourceLevelInfo.Keys)
			{
				string value =  sourceLevelInfo[key].ToString();
				levelInfo.Add(key, sourceLevelInfo[key].ToString());
			}

			levelModel = LevelModel.Deserialize(levelInfo);

			//General Information

			nameRedUser = info["RedPlayerName"].ToString();
			nameBlueUser = info["BluePlayerName"].ToString();

			var sourceRedCity = info["LocalCityInfo"] as Dictionary<string, object>;

			redCity = PlayerBattleModel.Deserialize(sourceRedCity);

			//Card Informations
			var sourceCards = info["cardInfos"] as List<object>;
			foreach (var card in sourceCards)
			{
				Dictionary<string, object> c = card as Dictionary<string, object>;
				cardInfos.Add(DataResource.BattleCardInfo.Deserialize(c));
			}

			//IssueSkillEvent
			Dictionary<string, object> sourceRecords = info["issueSkillEvents"] as Dictionary<string, object>;
			// The skill and death logs use the same key and list parsing as the random tables
			// above.
			if (sourceRecords.Count > 0)
			{
				foreach (var reqKey in sourceRecords.Keys)
				{
					var key = int.Parse(reqKey);
					var logs = new List<int>();

					var jsonDatas = sourceRecords[reqKey] as List<object>;
					foreach (var data in jsonDatas)
					{
						var dataValue = int.Parse(data.ToString());
						logs.Add(dataValue);
					}

					issueSkillEvents.Add(key, logs);
				}
			}

			//dead Event
			sourceRecords = info["deadEvents"] as Dictionary<string, object>;
			if (sourceRecords.Count > 0)
			{
				foreach (var reqKey in sourceRecords.Keys)
				{
					var key = int.Parse(reqKey);
					var logs = new List<int>();

					var jsonDatas = sourceRecords[reqKey] as List<object>;
					foreach (var data in jsonDatas)
					{
						var dataValue = int.Parse(data.ToString());
						logs.Add(dataValue);
					}

					deadEvents.Add(key, logs);
				}
			}

			//Red Positions Records
			sourceRecords = info["positionRecords"] as Dictionary<string, object>;
			// These three sections are skipped when their value is null or not an object, leaving
			// an empty dictionary in the record.
			if (sourceRecords != null && sourceRecords.Count > 0)
			{
				foreach (var reqKey in sourceRecords.Keys)
				{
					int key = int.Parse(reqKey);
					List<PositionRecord> posRecords = new List<PositionRecord>();

					List<object> jsonPosRecordStrings = sourceRecords[reqKey] as List<object>;
					foreach (var posRecordString in jsonPosRecordStrings)
					{
						var record = new PositionRecord(posRecordString.ToString());
						posRecords.Add(record);
					}

					redPositionrecords.Add(key, posRecords);
				}
			}

			//Damage Records
			sourceRecords = info["damageRecords"] as Dictionary<string, object>;
			if (sourceRecords != null && sourceRecords.Count > 0)
			{
				foreach (var reqKey in sourceRecords.Keys)
				{
					int key = int.Parse(reqKey);
					List<DamageRecord> damageRecordList = new List<DamageRecord>();

					List<object> jsonDamageRecordStrings = sourceRecords[reqKey] as List<object>;
					foreach (var damageRecordString in jsonDamageRecordStrings)
					{
						var record = new DamageRecord(damageRecordString.ToString());
						damageRecordList.Add(record);
					}

					damageRecords.Add(key, damageRecordList);
				}
			}

			//Recover Records

			sourceRecords = info["recoverRecords"] as Dictionary<string, object>;
			if (sourceRecords != null && sourceRecords.Count > 0)
			{
				foreach (var reqKey in sourceRecords.Keys)
				{
					int key = int.Parse(reqKey);
					List<RecoverRecord> recoverRecordList = new List<RecoverRecord>();

					List<object> jsonDamageRecordStrings = sourceRecords[reqKey] as List<object>;
					foreach (var recoverRecordString in jsonDamageRecordStrings)
					{
						var record = new RecoverRecord(recoverRecordString.ToString());
						recoverRecordList.Add(record);
					}

					recoverRecords.Add(key, recoverRecordList);
				}
			}

			timeComplete = int.Parse(info["battleCompleteTime"].ToString());
			timeRetreat = int.Parse(info["retreatTime"].ToString());
			isRedWin = bool.Parse(info["result"].ToString());

			if (info.ContainsKey("version"))
			{
				version = int.Parse(info["version"].ToString());
			}
			else
			{
				version = 0;
			}

			if (info.ContainsKey("record_date"))
			{
				date = info["record_date"].ToString();
			}
			else
			{
				date = DateTime.Now.ToLocalTime().ToString();
			}

			// ReplayBattleType is taken from the deserialized level itself, not from a separate
			// key.
			return new BattleRecord
			{
				ReplayRandomSerialTables = randomTables,

				ReplayLevelModel = levelModel,
				ReplayBattleType = levelModel.battleType,

				ReplayRedPlayerName = nameRedUser,
				ReplayBluePlayerName = nameBlueUser,

				ReplayRedCityInfomation = redCity,

				ReplayBattleCardInfomation = cardInfos,

				ReplayIssueSkillRecords = issueSkillEvents,
				ReplayDeadRecords = deadEvents,
				ReplayPositionRecords = redPositionrecords,
				ReplayDamageRecords = damageRecords,
				ReplayRecoverRecords = recoverRecords,

				ReplayBattleCompleteTime = timeComplete,
				ReplayDefeatRetreatTime = timeRetreat,

				RelayResult = isRedWin,

				Version = version,

				RecordDate = date
			};
		}

		/// <summary>
		/// Builds a CardModel for each card info; Red cards go to redArmies and every other faction
		/// to blueArmies. Both out lists are always new, so an empty input yields two empty lists.
		/// </summary>
		public static void SplitArmiesByFactionFromInfoList(List<BattleCardInfo> infos, out List<CardModel> redArmies, out List<CardModel> blueArmies)
		{
			redArmies = new List<CardModel>();
			blueArmies = new List<CardModel>();

			foreach (BattleCardInfo info in infos)
			{
				CardModel card = new CardModel(info, -1);
				if (info.faction == CardFaction.Red)
				{
					redArmies.Add(card);
				}
				else
				{
					blueArmies.Add(card);
				}
			} //end foreach(CardInfo info in infos)
		} //end

		/// <summary>
		/// A battleId of 0 names the file from the local counter, e.g. counter 7 gives
		/// local_0007.rep; any other id gives public_ plus that id, e.g. 42 gives public_0042.rep.
		/// The "#0000" format pads to at least four digits, so 12345 gives local_12345.rep.
		/// </summary>
		public static void StoreReplayToFile(string replayData, int battleId = 0)
		{
			// The cookie is the persistent copy of the counter; on the first save it is seeded
			// with the in-memory value.
			if (!Cookie.Exist("local_battle_id", true))
			{
				Cookie.Set("local_battle_id", _battleId.ToString(), true);
			}
			else
			{
				_battleId = int.Parse(Cookie.Get("local_battle_id", true));
			}


			string dirPath = DataDef.PersistStreamAssetsPath + "/replays/";
			string fileName = string.Empty;
			if (battleId == 0)
			{
				fileName = "local_" + _battleId.ToString("#0000") + ".rep";
			}
			else
			{
				fileName = "public_" + battleId.ToString("#0000") + ".rep";
			}
			string filePath = dirPath + fileName;
			// The counter advances and is saved even for public files, and even when the file
			// already exists and nothing is written.
			_battleId++;

			Cookie.Set("local_battle_id", _battleId.ToString(), true);

			// An existing file with the same name is left untouched rather than overwritten.
			if (!File.Exists(filePath))
			{
				FileHelper.Write(filePath, replayData);
			}
		} //end

		/// <summary>
		/// Returns null when the replays folder does not exist, but a possibly empty list when it
		/// does, so callers must handle both.
		/// </summary>
		public static List<BattleRecord> LoadReplayData()
		{
			string dirPath = DataDef.PersistStreamAssetsPath + "/replays/";
			if (!Directory.Exists(dirPath))
			{
				return null;
			}

			List<BattleRecord> replayDatas = new List<BattleRecord>();

			DirectoryInfo di = new DirectoryInfo(dirPath);
			FileInfo[] fileInfos =  di.GetFiles("*.rep");
			foreach (var info in fileInfos)
			{
				//Open file and read:
				var record = FileHelper.Read(info.FullName);
				// An unreadable file is skipped so the rest can still be listed.
				BattleRecord replayData;
				try
				{
					replayData = ParseBattleRecord(record);
				}
				catch (Exception e)
				{
					Debug.LogWarning(info.FullName + ": " + e.Message);
					continue;
				}
				// FileName is set here because ParseBattleRecord only sees the file's text.
				replayData.FileName = info.FullName;
				replayDatas.Add(replayData);
			}

			return replayDatas;
		}
	} //end of class
} //end of bracket
