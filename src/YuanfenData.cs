/*
 * Pairs a main card id and an assistant card id with a bond text and builds its display
 * description. The assistant ratio is read once from config, parsed with the invariant culture,
 * into a static cache shared by all instances, where -1 means not yet loaded. Reset clears the
 * cache so the next GetDesc call reloads it.
 */
using System.Globalization;

/// <summary>
/// 缘分数据结构
/// </summary>
public class YuanfenData
{
	public int zhujiangId;
	public int fujiangId;
	public string yuanfen;

    public YuanfenData(int zhujiang, int fujiang, string yuanfen_)
    {
        zhujiangId = zhujiang;
        fujiangId = fujiang;
        yuanfen = yuanfen_;
    }

	static float fj_yuanfen = -1;
	/// <summary>
	/// 重置副将缘分值
	/// </summary>
	public static void Reset()
	{
		fj_yuanfen = -1;
	}

	/// <summary>
	/// 获得缘分描述
	/// </summary>
	/// <param name="fujiangName"></param>
	public string GetDesc(string fujiangName = null)
	{
		if( string.IsNullOrEmpty( fujiangName ) ) {
            // With no name given, the assistant card is looked up by fujiangId only to get its
            // name.
            var cm = new CardModel().InitLibCard( fujiangId, 0 );
            fujiangName = cm.name;
		}
		if (fj_yuanfen < 0)
			fj_yuanfen = float.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant3ratio3"), CultureInfo.InvariantCulture);

		// The ratio is shown as a percentage with one decimal; for example, 0.15 gives 15.0.
		string desc = "[E39701]" + yuanfen + "[-]:\n" + Strings._(Strings.YuanfenDesc, true).Replace("#", SkillSystem.kColors[3] + fujiangName + SkillSystem.kColors[0])
			.Replace("@", SkillSystem.kColors[1] + (fj_yuanfen * 100).ToString("#0.0") + SkillSystem.kColors[0]);

        return desc;
	}
}
