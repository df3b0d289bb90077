/*
 * Freezes and resumes the legacy Animation components on the object and its children when
 * BattleFieldUIController.isPause changes. _isPause holds the last state that was applied, so
 * speeds are written only on a change, not on every physics step. AttachTo adds the component to
 * an object only when one is not already there.
 */
using UnityEngine;
using BattleLogic;

public class PauseAnim : MonoBehaviour
{
    private Animation[] _anims;
    private bool _isPause;

    void OnEnable()
    {
        _isPause = false;
        // The list is collected on enable, so animations added to children later are not affected
        // until the object is enabled again.
        _anims = GetComponentsInChildren<Animation>();
    }

    void FixedUpdate()
    {
        if(_anims == null)
        {
            return;
        }

        if(_isPause == false && BattleFieldUIController.isPause)
        {
            _isPause = true;
            for (int idx = 0; idx < _anims.Length; idx++)
            {
                SetSpeed(_anims[idx], 0);
            }
        }
        else if (_isPause && BattleFieldUIController.isPause == false)
        {
            _isPause = false;
            for (int idx = 0; idx < _anims.Length; idx++)
            {
                SetSpeed(_anims[idx], 1);
            }
        }
    }

    private void SetSpeed(Animation anim, float speed)
    {
        if(anim == null || anim.clip == null)
        {
            return;
        }
        // Only the default clip's speed changes; other clips on the same Animation keep their
        // speed.
        anim[anim.clip.name].speed = speed;
    }

    public static void AttachTo(GameObject go)
    {
        PauseAnim panim = go.GetComponent<PauseAnim>();
        if(panim == null)
        {
            go.AddComponent<PauseAnim>();
        }
    }
}
