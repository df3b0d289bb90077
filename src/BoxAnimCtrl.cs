/*
 * Plays a repeating attention animation. The object pops quickly to scaleF times its original size
 * and back, then wobbles by alternating its rotation between _oringVec and InitVec, then waits
 * NextTime seconds before the cycle starts again. Setting SetAnim resets scale and rotation, stops
 * both coroutines and restarts the cycle when the value is true. Setting it to false lets a
 * running wobble stop at its next step.
 */
using System.Collections;
using UnityEngine;

public class BoxAnimCtrl : MonoBehaviour
{
    private Vector3 _originScale;
    private Vector3 _bigScale;
    private bool isPlayAnim;

    TweenScale tSSmall;
    TweenScale tSBig;
    public Vector3 _oringVec = new Vector3(0, 0, 340);
    private Vector3 InitVec = new Vector3(0, 0, 359);
    
    bool Isro = true;
   
    float NextTime = 2;

    public float scaleF = 1.5f;

    void Awake()
    {
        _originScale = transform.localScale;
        // Both scales are captured once in Awake. With scaleF 1.5, a box at (1,1,1) pops to
        // (1.5,1.5,1.5).
        _bigScale = _originScale * scaleF;
    }

    public bool SetAnim
    {
        set
        {
            isPlayAnim = value;
            TweenScale.Begin(gameObject, 0, _originScale);//调整到初始大小
            transform.localRotation = Quaternion.Euler(InitVec);
            // Coroutines are stopped by name, so they have to be started by name, as they are in
            // this class, for these calls to take effect.
            StopCoroutine("RevertAnim");
            StopCoroutine("starRotation");
            InitAnim(isPlayAnim);
        }
    }

    public void InitAnim(bool isPlay)
    {
        playAni(isPlay);
    }


    void playAni(bool isPlay)
    {
        if (isPlay)
        {
            ScaleBig();
        }
    }

    void ScaleBig()
    {
        tSBig = TweenScale.Begin(gameObject, 0.1f, _bigScale);
        tSBig.onFinished = ScaleSmall;
    }
    void ScaleSmall(UITweener tween)
    {
        tSBig = null;
        tSSmall = TweenScale.Begin(gameObject, 0.1f, _originScale);
        tSSmall.onFinished = startRoting;
    }

    void startRoting(UITweener tween)
    {
        tSSmall = null;
        Isro = true;
        StartCoroutine("starRotation");
    }

    IEnumerator starRotation()
    {
        // i is also incremented inside the loop body, so a full run is 10 tweens of 0.1 s each,
        // about one second of wobble.
        for (int i = 0; i < 20; i++)
        {
            if (isPlayAnim)
            {
                Quaternion destrotate = new Quaternion(0, 0, 0, 0);
                if (Isro)
                {
                    destrotate = Quaternion.Euler(_oringVec);
                }
                else
                {
                    destrotate = Quaternion.Euler(InitVec);
                }
                TweenRotation.Begin(gameObject, 0.1f, destrotate);

                yield return new WaitForSeconds(0.1f);
                Isro = !Isro;
                i++;
            }
            else
            {
                TweenRotation.Begin(gameObject, 0, Quaternion.Euler(InitVec));
                break;
            }
        }

        // This runs even after the break. RevertAnim then restarts the pop only if isPlayAnim is
        // still true when its wait ends.
        StartCoroutine("RevertAnim");

    }

    IEnumerator RevertAnim()
    {
        yield return new WaitForSeconds(NextTime);
        playAni(isPlayAnim);
    }
}
