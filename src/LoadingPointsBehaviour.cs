/*
 * Pulses a row of child objects in turn as a loading indicator.
 */
using UnityEngine;

public class LoadingPointsBehaviour : MonoBehaviour
{
    public float duration = 0.2f;
    public Vector3 pressed = new Vector3(1.5f, 1.5f, 1.5f);
    GameObject[] ps;

    int frame;
    int c;
    Vector3 mScale;

    // Use this for initialization
    void Start()
    {
        int count = transform.childCount;
        ps = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            ps[i] = transform.GetChild(i).gameObject;
            mScale = ps[0].transform.localScale;
        }
        frame = 0;
        c = 0;
        // The first child's starting scale is the base scale for every child.
        mScale = ps[0].transform.localScale;


    }

    // Update is called once per frame
    void Update()
    {
        // Acts every sixth frame, since frame counts from 0 to 5. The child at c modulo child
        // count scales up to mScale times pressed, and all others return to mScale; with 3
        // children, c=4 enlarges child 1.
        if (frame == 5)
        {
            frame = 0;
            for (int i = gameObject.transform.GetChildCount() - 1; i >= 0; i--)
            {
                if (c % gameObject.transform.GetChildCount() == i)
                {

                    TweenScale.Begin(ps[i], duration, Vector3.Scale(mScale, pressed)).method = UITweener.Method.EaseIn;
                }
                else
                {
                    TweenScale.Begin(ps[i], duration, mScale).method = UITweener.Method.EaseInOut;
                }

            }
            c++;
        }
        else
        {
            frame++;
        }
    }
}
