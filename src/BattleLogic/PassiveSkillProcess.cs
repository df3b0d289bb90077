/*
 * Receives a passive skill model and branches on its processing mode, Calculate or Permanent.
 */
using UnityEngine;

namespace BattleLogic {

public class PassiveSkillProcess:MonoBehaviour
{
	
	//Process Passivkeskill
	public void ProcessAffect(PassiveSkillModel model)
	{
		switch(model.Mode)
		{
			case PassiveSkillProcessMode.Calculate:
				break;
			case PassiveSkillProcessMode.Permanent:
				break;
		}
	}
}

}
