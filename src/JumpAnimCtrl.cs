/*
 * Makes the object bob down and up around its starting local position without end. After a random
 * start delay it alternates tweens to changeY below and changeY above that position, waiting
 * delay1 before most steps and delay2 before every fourth step. StopJump and BeginJump stop and
 * restart the coroutine by name.
 */
using System.Collections;
using UnityEngine;

public class JumpAnimCtrl : MonoBehaviour
{
    /// <summary>
    /// 数值的变换量
    /// </summary>
    public float changeY = 8;
    /// <summary>
    /// 时长
    /// </summary>
    public float duration = 0.5f;

    public float delay1 = 0.1f;
    public float delay2 = 1.5f;

    // Use this for initialization
    void Start()
    {
        StartCoroutine("StartJump");
    }

    // Update is called once per frame
    void Update()
    {

    }


    IEnumerator StartJump()
    {
        int randKey = Random.Range(1, 10);
        // The int overload of Random.Range excludes the maximum, so randKey is 1–9. With delay2 at
        // 1.5, the first move waits between about 0.17 and 1.5 seconds, which staggers several
        // objects.
        float delay = delay2 / randKey;
        yield return new WaitForSeconds(delay);

        bool isUp = true;
        int i = 0;
        // The centre is read once when the coroutine starts. Restarting after StopJump in the
        // middle of a tween therefore takes the current, displaced position as the new centre.
        Vector3 pos1 = gameObject.transform.localPosition;

        while (true)
        {
            float newY = 0;
            if (isUp)
            {
                newY = pos1.y - changeY;
                isUp = false;
            }
            else
            {
                newY = pos1.y + changeY;
                isUp = true;
            }

            Vector3 pos2 = new Vector3(pos1.x, newY, pos1.z);
            i++;
            // Steps 4, 8, 12 and so on wait delay2 instead of delay1. Because steps alternate
            // starting with a downward move, these long pauses always come before an upward,
            // linear tween; downward moves use BounceIn.
            if (i % 4 == 0)
            {
                yield return new WaitForSeconds(delay2);
                if (isUp)
                {
                    TweenPosition.Begin(gameObject, duration, pos2).method = UITweener.Method.Linear;
                }
                else
                {
                    TweenPosition.Begin(gameObject, duration, pos2).method = UITweener.Method.BounceIn;
                }
            }
            else
            {
                yield return new WaitForSeconds(delay1);
                if (isUp)
                {
                    TweenPosition.Begin(gameObject, duration, pos2).method = UITweener.Method.Linear;
                }
                else
                {
                    TweenPosition.Begin(gameObject, duration, pos2).method = UITweener.Method.BounceIn;
                }
            }
        }
    }

    public void StopJump()
    {
        StopCoroutine("StartJump");
    }
	public void BeginJump()
	{
		StartCoroutine("StartJump");
	}
}
