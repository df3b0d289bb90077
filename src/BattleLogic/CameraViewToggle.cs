/*
 * Each click flips the static KGameCamera.IsOldStyle flag, which every reader of that flag shares.
 */
using UnityEngine;
namespace BattleLogic
{
public class CameraViewToggle : MonoBehaviour {

    void OnClick()
    {
        if (BattleLogic.KGameCamera.IsOldStyle)
        {
            BattleLogic.KGameCamera.IsOldStyle = false;
        }
        else
        {
            BattleLogic.KGameCamera.IsOldStyle = true;
        }
    }
}
}
