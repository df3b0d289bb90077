/*
 * Controls one formation grid cell with three visuals: a halo, a border and a highlight border.
 * ShowWithAlpha fades each visual's UISprites to 0.7 or to 0, either at once when the delay is 0
 * or through a TweenAlpha of that duration. Assigning Army shows the halo when a card is set and
 * hides it when the value is null. DestroyFormAnim fades the cell out and destroys it when the
 * border tween finishes.
 */
using UnityEngine;

public class FormationColliderCtrl : MonoBehaviour
{
    public GameObject Halo;
    public GameObject Border;
    public GameObject BorderHighlight;

    private BattleLogic.CardFaction _faction;
    public BattleLogic.CardFaction Faction
    {
        get{return _faction;}
        set{_faction = value;}
    }

    private Vector2 _formPos;

    /// <summary>
    /// formPpos 站位的位置
    /// </summary>
    public Vector2 FormPos
    {
        get { return _formPos; }
        set { _formPos = value; }
    }

    /// <summary>
    /// Captured in Awake before any SetScale call, so scaling is always relative to the prefab's
    /// own scale and never compounds.
    /// </summary>
    private Vector3 _originScale = Vector3.zero;
    void Awake()
    {
        _originScale = transform.localScale;

        // All three visuals start hidden the moment the cell is created.
        ShowBorderImmediately(false);
        ShowHaloImmediately(false);
        ShowBorderHightImmediately(false);

    }

    private GameObject _army;
    /// <summary>
    /// 站位的武将
    /// </summary>
    public GameObject Army
    {
        set
        {
            _army = value;
            ShowArmyHalo();
        }
        get { return _army; }
    }

    /// <summary>
    /// 拖动形成 判定有异常 再显示一下
    /// </summary>
    public void ReShowArmyHalo()
    {
        ShowArmyHalo();
    }
    private void ShowArmyHalo( )
    {
        if (_army != null)
        {
            ShowHaloAnim(true);
        }
        else
        {
            ShowHaloAnim(false);
        }
    }

    public void SetScale(float scaleRatio)
    {
        // Only X and Z are scaled, so the height stays unchanged; for example, a ratio of 1.2 on
        // (1,1,1) gives (1.2,1,1.2).
        transform.localScale = new Vector3(_originScale.x * scaleRatio, _originScale.y, _originScale.z * scaleRatio);
    }

    private void ShowHaloAnim(bool isShow)
    {
        ShowWithAlpha(Halo, isShow, 0.5f);
    }
    private void ShowHaloImmediately(bool isShow)
    {
        ShowWithAlpha(Halo, isShow, 0);
    }


    public void ShowBorderAnim(bool isShow)
    {
        ShowWithAlpha(Border, isShow, 2f);
    }
    private void ShowBorderImmediately(bool isShow)
    {
        ShowWithAlpha(Border, isShow, 0);
    }

    /// <summary>
    /// 界面关闭 阵型销毁
    /// </summary>
    public void DestroyFormAnim()
    {
        ShowHaloAnim(false);
        // A tween comes back only when Border has at least one UISprite; without one, the object
        // is destroyed straight away.
        TweenAlpha tween = ShowWithAlpha(Border, false, 1f);
        if (tween != null)
        {
            tween.onFinished += DestroyForm;
        }
        else
        {
            Destroy(gameObject);
        }
    }
    private void DestroyForm(UITweener tween)
    {   
        tween.onFinished -= DestroyForm;
        Destroy(gameObject);
    }
    
    public void ShowBorderHightAnim(bool isShow)
    {
        ShowWithAlpha(BorderHighlight, isShow, 0.25f);
    }

    public void ShowBorderHightImmediately(bool isShow)
    {
        ShowWithAlpha(BorderHighlight, isShow, 0f);
    }

    /// <summary>
    /// 渐显 halo  渐显 border
    /// </summary>
    private TweenAlpha ShowWithAlpha(GameObject goParent, bool isShow, float delay)
    {
        // The delay argument is really the tween duration, and 0 means the alpha is set instantly.
        // Only the last sprite's tween is returned, and the result is null when the delay is 0 or
        // no sprites are found.
        float alphaTo = isShow ? 0.7f : 0f;
        UISprite[] sprites = goParent.GetComponentsInChildren<UISprite>();
        TweenAlpha tween =  null;
        for (int i = 0; i < sprites.Length; i++)
        {
            if (delay == 0f)
            {
                sprites[i].alpha = alphaTo;
            }
            else
            {
                tween = TweenAlpha.Begin(sprites[i].gameObject, delay, alphaTo);
            }
        }
        return tween;
    }
}
