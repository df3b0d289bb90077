/*
 * Pulses this object's alpha forever: each cycle tweens to the current target over time seconds,
 * waits that long, then swaps the target between 1 and interAlpha.
 */
using UnityEngine;
using System.Collections;

public class AlphAnimCtrl : MonoBehaviour {
    public float alpha = 0.3f;
    public float time = 2.0f;
    public float interAlpha = 0.3f;

    void Start()
    {
        StartCoroutine(StartAnimation());
    }

    void Update()
    {
    }

    IEnumerator StartAnimation()
    {
        while (true)
        {
            TweenAlpha.Begin(gameObject, time, alpha);

            yield return new WaitForSeconds(time);

            alpha = (alpha == 1 ? interAlpha : 1);
        }
    }

}
