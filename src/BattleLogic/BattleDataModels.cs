/*
 * Converts battle log entries to and from comma-separated text: damage records hold turn, attacker
 * id, amount and type, recover records hold turn and amount, and position records hold turn and a
 * point. The string constructors read fields in the same order that the Serialize methods write
 * them, so a serialized damage or recover record parses back to equal values. Position records can
 * only be parsed.
 */
using System.Globalization;
using UnityEngine;
namespace BattleLogic
{
    public class DamageRecord  // 单条伤害记录 | 伤害=包括了负伤害（治疗）
    {
        public int TimeStamp;	 // 时间戳（回合）
        public int AttackerPcid;
        public int Damage;
        public DamageType Type;


        public DamageRecord() { }

        /// <summary>
        /// Fields are read in Serialize's order, so "3,1024,-50,2" gives turn 3, attacker 1024,
        /// Damage -50 and type value 2. Fewer than four parts throws IndexOutOfRangeException, and
        /// non-numeric text throws FormatException.
        /// </summary>
        public DamageRecord(string serial)
        {
            string[] strArray = serial.Split(',');
            TimeStamp = int.Parse(strArray[0]);
            AttackerPcid = int.Parse(strArray[1]);
            Damage = int.Parse(strArray[2]);
            // The cast does not check that the number matches a defined DamageType member.
            Type = (DamageType)(int.Parse(strArray[3]));
        }

        public static string Serialize(DamageRecord record)
        {
            // The type is written as its underlying integer so that the string constructor can
            // cast it back.
            return record.TimeStamp.ToString() + "," + record.AttackerPcid.ToString() + "," + record.Damage.ToString() + "," + ((int)record.Type).ToString();
        }
    }

    public class RecoverRecord  // 单条状态记录 | 只有某一种状态，一个回合之内会对单一目标叠加
    {
        public int TimeStamp;	 // 时间戳（回合）
        public int Recover;

        public RecoverRecord() { }

        /// <summary>
        /// "5,30" gives TimeStamp 5 and Recover 30, and any further parts are ignored.
        /// </summary>
        public RecoverRecord(string serial)
        {
            string[] strArray = serial.Split(',');
            TimeStamp = int.Parse(strArray[0]);
            Recover = int.Parse(strArray[1]);
        }

        public static string Serialize(RecoverRecord record)
        {
            return record.TimeStamp.ToString() + "," + record.Recover.ToString();
        }
    }

    public class PositionRecord  // 移动记录
    {
        public int TimeStamp;	 // 时间戳（回合）
        public Vector3 Position;

        /// <summary>
        /// Expects "turn,x,y,z"; floats are parsed with the invariant culture, so the decimal
        /// separator is a dot.
        /// </summary>
        public PositionRecord(string serial)
        {
            string[] strArray = serial.Split(',');
            TimeStamp = int.Parse(strArray[0]);
            float x = float.Parse(strArray[1], CultureInfo.InvariantCulture);
            float y = float.Parse(strArray[2], CultureInfo.InvariantCulture);
            float z = float.Parse(strArray[3], CultureInfo.InvariantCulture);
            Position = new Vector3(x, y, z);
        }

    }
}
