/*
 * Loops a guide hint animation. Every animDuration seconds it tweens the circle between its
 * starting scale and 1.5, and, when a finger object is set, moves the finger between its starting
 * position and fingureDes's position. With isRun false no new tweens start, but the timer and the
 * direction flip keep running.
 */
using UnityEngine;
using System.Collections;

public class GuideCliclEffectCtrl : MonoBehaviour {

    public GameObject fingure;
    public GameObject circle;
    public GameObject fingureDes;
    public float animDuration = .5f;

    private Vector3 _circleDesScale = new Vector3(1.5f, 1.5f, 1.5f);

    public bool isRun = true;

	void Start () {
        StartCoroutine("Anim");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    IEnumerator Anim()
    {
        // The starting scale and position are captured once, when the coroutine begins, and serve
        // as the return target of every cycle.
        Vector3 _originScaleCircle = circle.transform.localScale;
        Vector3 _originPosFingure = fingure == null ? Vector3.zero : fingure.transform.localPosition;
        bool isRevrt = false;
        while (true)
        {
            if (isRun)
            {
                Vector3 destScale=Vector3.zero;
                Vector3 destPos = Vector3.zero;
                if (!isRevrt)
                {
                    destScale = _circleDesScale;
                    destPos = fingure == null ? Vector3.zero : fingureDes.transform.localPosition;
                }
                else
                {
                    destScale = _originScaleCircle;
                    destPos = _originPosFingure;
                }
                TweenScale.Begin(circle, animDuration, destScale);
                if (fingure != null)
                {
                    TweenPosition.Begin(fingure, animDuration, destPos);
                }
            }
            // Each wait matches the tween length, so each half-cycle ends before the direction
            // flips.
            yield return new WaitForSeconds(animDuration);
            isRevrt = !isRevrt;
        }
    }

}
