/// <summary>
/// Two plain data holders: one pairs a passive skill model with an integer for a special card, the
/// other bundles an equipment type number with its name, description and image strings.
/// </summary>
public class SpecialPassiveSkillModel
{
	public PassiveSkillModel skillModel;
	
	public int skillForSpecialCard;
	
	public SpecialPassiveSkillModel(PassiveSkillModel skill, int skillForSpecialCard)
	{
		skillModel = skill;
		this.skillForSpecialCard = skillForSpecialCard;
	}
}

public class EquipTypeInfo
{
	public int type;
	public string name;
	public string desc;
	public string img;
	
	public EquipTypeInfo(int type, string name,  string desc, string img)
	{
		this.type = type;
		this.name = name;
		this.desc = desc;
		this.img = img;
	}
}
