/*
 * Loops forever from Start. Each cycle resets the rotation, then over aniDuration tweens to 359°
 * about z while fading alternately to minAlpha and back to 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Datas;

public class RotateAnimCtrl : MonoBehaviour
{
    public float aniDuration = 2f;
    public float minAlpha = 0.2f;
    // Use this for initialization
    void Start()
    {
        StartCoroutine(effectAni());
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator effectAni()
    {
        Transform trans = transform;
        // Starts false, so the first cycle fades down to minAlpha.
        bool isRevert = false;
        while (true)
        {
            trans.localRotation = Quaternion.Euler(0, 0, 0);
            trans.localRotation = Quaternion.Euler(0, 0, 0);
            // The target is 359 rather than 360 because a 360° target would equal the start
            // rotation.
            TweenRotation.Begin(this.gameObject, aniDuration, Quaternion.Euler(0, 0, 359));
            TweenAlpha.Begin(this.gameObject, aniDuration, isRevert?1f:minAlpha);
            yield return new WaitForSeconds(aniDuration);
            isRevert = !isRevert;
        }

    }
}
