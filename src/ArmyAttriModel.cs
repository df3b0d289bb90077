/*
 * Holds one army's combat attributes, including one optional passive skill id and level. Each
 * value is stored in a CodeStage anti-cheat obscured type and exposed as a plain float or int
 * property, relying on the library's implicit conversions in both directions. BattleCardInfo gets
 * an instance through the card model's GetArmyData and copies each figure into its own fields.
 */
using System.Security.Cryptography;
using BattleLogic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class ArmyAttriModel
{
	/// <summary>
	/// Backing fields hold the obscured form, so read and write them only through the matching
	/// properties below, never by reading the raw field memory.
	/// </summary>
	ObscuredFloat _atk_speed;
	ObscuredFloat _atk_distance;
	ObscuredFloat _move_speed;

	ObscuredFloat _critical_rate;
	ObscuredFloat _critical_per;

	ObscuredFloat _tenacity;
	ObscuredFloat _hit_rate;
	ObscuredFloat _hide_rate;

	ObscuredFloat _armor;
	ObscuredFloat _skill_armor;
	ObscuredFloat _armor_chuantou;
	ObscuredFloat _skill_chuantou;
	ObscuredFloat _atk_bonus;
	ObscuredFloat _hp_bonus;

	/// <summary>
	/// psid and pslv together name one passive skill; BattleCardInfo adds it to a card only when
	/// both are non-zero.
	/// </summary>
	ObscuredInt _psid;
	ObscuredInt _pslv;

	public float atk_speed { get { return _atk_speed; } set { _atk_speed = value; } }
	public float atk_distance { get { return _atk_distance; } set { _atk_distance = value; } }
	public float move_speed { get { return _move_speed; } set { _move_speed = value; } }

	public float critical_rate { get { return _critical_rate; } set { _critical_rate = value; } }
	public float critical_per { get { return _critical_per; } set { _critical_per = value; } }

	public float tenacity { get { return _tenacity; } set { _tenacity = value; } }
	public float hit_rate { get { return _hit_rate; } set { _hit_rate = value; } }
	public float hide_rate { get { return _hide_rate; } set { _hide_rate = value; } }

	public float armor { get { return _armor; } set { _armor = value; } }
	public float skill_armor { get { return _skill_armor; } set { _skill_armor = value; } }
	public float armor_chuantou { get { return _armor_chuantou; } set { _armor_chuantou = value; } }
	public float skill_chuantou { get { return _skill_chuantou; } set { _skill_chuantou = value; } }

	public float atk_bonus { get { return _atk_bonus; } set { _atk_bonus = value; } }
	public float hp_bonus { get { return _hp_bonus; } set { _hp_bonus = value; } }

	public int psid { get { return _psid; } set { _psid = value; } }
	public int pslv { get { return _pslv; } set { _pslv = value; } }
}
