/*
 * Shows short toast messages that stack. Each call creates a new box from a prefab and records it
 * in a static list, and the box is removed again when it is disabled or destroyed. Show pushes the
 * older boxes up, pops the new one in and sizes its backgrounds to the text. After two seconds the
 * box fades and is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AlertBoxMini : MonoBehaviour
{
    public GameObject Content;
    public GameObject bg1;
    public GameObject bg2;
    public UILabel labelText;

    /// <summary>
    /// Saved in Awake so OnFinishedHide can put the content back before the box is destroyed.
    /// </summary>
    private Vector3 _originContentPos;

    private static List<AlertBoxMini> _instances = new List<AlertBoxMini>();


    private void Awake()
    {
        _originContentPos = Content.transform.localPosition;
    }

    private void OnDisable()
    {
        _instances.Remove(this);
    }

    /// <summary>
    /// Returns a new box on every call, not a shared one; the caller then calls Show.
    /// </summary>
    public static AlertBoxMini GetInstanceInactive(Color txtColor)
    {
        string path = "ScenePrefabs/Common/AlertBoxMini";
        GameObject obj = Instantiate(Resources.Load(path)) as GameObject;

        Transform ancher = ObjectManage.GetBaseObject("Panel").transform;
        Transform trans = obj.transform;
        trans.parent = ancher;
        trans.localPosition = Vector3.zero;
        trans.localScale = Vector3.one;

        AlertBoxMini e = obj.GetComponent<AlertBoxMini>();
        e.labelText.color = txtColor;
        _instances.Add(e);
        return e;
    }

    public void Show(string msg)
    {
        gameObject.SetActive(true);
        labelText.text = msg;
        
        MoveOldBoxs();
        StartAnimShow();
        StartCoroutine(startSetScale());
    }


    /// <summary>
    /// Runs for two frames (count 0 and 1) so the width is applied again after the label has laid
    /// out its text. Width is relativeSize.x × 40 × 0.7 with a floor of 250, e.g. 12 gives 336, and
    /// bg2 is 5 narrower at 331.
    /// </summary>
    private IEnumerator startSetScale()
    {
        int count = 0;
        while (count++ < 2)
        {
            float trueWidth = labelText.relativeSize.x  * 40 * 0.7f;
            float minWidth = 250;
            var bg1Trans = bg1.transform;
            var bg2Trans = bg2.transform;
            bg1Trans.localScale = new Vector3(Mathf.Max(minWidth, trueWidth), bg1Trans.localScale.y, bg1Trans.localScale.z);
            bg2Trans.localScale = new Vector3(Mathf.Max(minWidth, trueWidth) - 5, bg2Trans.localScale.y, bg2Trans.localScale.z);
            yield return 0;
        }
    }

    /// <summary>
    /// Older boxes jump up by (total - i) × 10 and then tween 55 further up. With three boxes and
    /// the new one last, index 0 jumps 30 and index 1 jumps 20.
    /// </summary>
    private void MoveOldBoxs()
    {
        int total = _instances.Count;
        for (int i = 0; i < _instances.Count; i++)
        {
            if (_instances[i] != this)
            {
                _instances[i].StartAnimMoveUp(total - i);
            }
        }
    }

    private void StartAnimShow()
    {
        float durationTween = 0.3f;
        Content.transform.localScale *= .5f;
        TweenScale tween = TweenScale.Begin(Content.gameObject, durationTween, Vector3.one);
        tween.method = UITweener.Method.BounceIn;
        tween.style = UITweener.Style.Once;

        StartCoroutine(waitShow());
    }

    private IEnumerator waitShow()
    {

        float durationShow = 2f;
        yield return new WaitForSeconds(durationShow);

        StartAnimHide();
    }

    private void StartAnimMoveUp(int index)
    {

        float durationMoveUp = 0.5f;
        float posMoveUp = 55;

        Content.transform.localPosition += new Vector3(0, (index) * 10);
        Vector3 desPos = Content.transform.localPosition + new Vector3(0, posMoveUp, 0);

        TweenPosition.Begin(Content, durationMoveUp, desPos);
    }

    private void StartAnimHide()
    {
        float durationHide = 0.5f;
        float delayHide = 0.5f;
        TweenAlpha.Begin(gameObject, durationHide, delayHide).onFinished = OnFinishedHide;
    }

    /// <summary>
    /// Resets position and alpha instantly with zero-duration tweens, then destroys the faded
    /// object; its OnDisable removes it from the list.
    /// </summary>
    void OnFinishedHide(UITweener tween)
    {
        TweenPosition.Begin(Content, 0f, _originContentPos);
        TweenAlpha.Begin(gameObject, 0, 1);

        Destroy(tween.gameObject);
    }
}
