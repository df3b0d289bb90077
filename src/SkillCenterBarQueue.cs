/*
 * Queues skill announcements and shows them one at a time as banners under the "Panel" object,
 * spaced at least _interval seconds apart. Each new banner goes to the front of the shown list,
 * and the older banners are dimmed and tweened away by a fixed offset. When the newest banner's
 * DurationShowBar runs out, all shown banners are destroyed together. Separate helpers focus the
 * camera on a caster and its victims at half time scale while hiding the top UI, and restore both
 * afterwards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BattleLogic;

public class SkillCenterBarQueue : MonoBehaviour
{

    #region initializing

    const float _interval = 0.25f;
    const float _slowScale = 0.5f;
    const float _preBarAlpha = 0.35f;
    public GameObject PrefabSkillBar_Red;
    public GameObject PrefabSkillBar_Blue;
    public KGameCamera cameraCtrl;

    BattleFieldUIController _uiCtrl;

    /// <summary>
    /// _barQueue holds pending banners, and index 0 of _listBarShow is always the newest banner
    /// shown.
    /// </summary>
    Queue<SkillBarModel> _barQueue = new Queue<SkillBarModel>();
    List<GameObject> _listBarShow = new List<GameObject>();

    /// <summary>
    /// Starting at _interval lets the first queued bar appear on the first tick.
    /// </summary>
    float intervalTimer = _interval;

    float _movePreBarDuration = 0.8f;
    Vector3 _movePreBarOffset = new Vector3(-80, 35, 50);

    void Awake()
    {
        this._uiCtrl = GetComponent<BattleFieldUIController>();
    }

    void Start()
    {
       
    }

    public void EnqueueBar(GameObject caster, List<GameObject> victims)
    {
        // With the option off, nothing is queued.
        if (!BattleOption.NeedShowSkillBar)
            return;
        // SkillBarModel is a value type, so its fields are assigned without new.
        SkillBarModel barModel;
        barModel.caster = caster;
        barModel.victims = victims;
        _barQueue.Enqueue(barModel);
    }

    void FixedUpdate()
    {
        // After a dequeue the timer restarts at 0 and counts up by fixedDeltaTime; with 0.02 s
        // ticks it needs 13 ticks to reach 0.25 s, and the dequeue happens on the tick after that.
        // While the queue is empty the timer is held at _interval, so the next enqueued bar shows
        // at once.
        if (intervalTimer >= _interval)
        {
            if (_barQueue.Count > 0)
            {
                intervalTimer = 0f;
                SkillBarModel barModel = _barQueue.Dequeue();
                CreateSkillScreenCenterBar(barModel);
            }
            else
                intervalTimer = _interval;
        }
        else
            intervalTimer += Time.fixedDeltaTime;

        // Every new bar resets the countdown, so a steady stream keeps the older dimmed bars on
        // screen until the stream pauses.
        if (_needDestroyBar && _listBarShow.Count > 0)
        {

            if (_destroyTimer <= 0f)
            {
                for (int i = 0; i < _listBarShow.Count; i++)
                {
                    _listBarShow[i].GetComponent<SkillScreenCenterBarCtrl>().DestroySlither();
                }
                _listBarShow.Clear();
                _needDestroyBar = false;
            }
            else
                _destroyTimer -= Time.fixedDeltaTime;
        }

    }

    #endregion

    bool _needDestroyBar = false;
    float _destroyTimer = 0f;

    #region CreateSkillScreenCenterBar
    void CreateSkillScreenCenterBar(SkillBarModel barModel)
    {
        // The caster must have a BattleCardModel. The red faction uses the red prefab, and every
        // other faction uses the blue one.
        CardFaction faction = barModel.caster.GetComponent<BattleCardModel>().Faction;
        GameObject prefab = faction == CardFaction.FS_A_RED ? PrefabSkillBar_Red : PrefabSkillBar_Blue;
        GameObject skillBarObject = ObjectPoolManager.CreatePooled(prefab);

        GameObject panelObject = ObjectManage.GetBaseObject("Panel");
        UIHelper.AddChild(panelObject, skillBarObject);

        SkillScreenCenterBarCtrl skillBarCtrl = skillBarObject.GetComponent<SkillScreenCenterBarCtrl>();
        float showDuration = skillBarCtrl.DurationShowBar;



        // Inserting at 0 before MovePreviousBar makes only the older bars shift and dim.
        _listBarShow.Insert(0, skillBarObject);
        MovePreviousBar();

        skillBarCtrl.InitBar(barModel.caster);

        // The four sprites of the new bar go back to full alpha, while older bars get _preBarAlpha
        // in MovePreviousBar.
        SetAlpha(skillBarObject, 1f);

        _needDestroyBar = true;
        _destroyTimer = showDuration;
    }
    #endregion

    #region MovePreviousBar
    void MovePreviousBar()
    {
        CardFaction faction = GetFactionOfBar(_listBarShow[0]);
        if (_listBarShow.Count > 1)
        {
            // Once each tween finishes, a bar at (0,0,0) sits at (-80,35,50), and after the next
            // new bar it sits at (-160,70,100).
            for (int i = 1; i < _listBarShow.Count; i++)
            {
                GameObject theBar = _listBarShow[i];
                Vector3 localPos = theBar.transform.localPosition;
                Vector3 newPos = localPos + _movePreBarOffset;
                SetAlpha(theBar, _preBarAlpha);
                TweenPosition.Begin(theBar, _movePreBarDuration, newPos);
            }
        }
    }
    #endregion

    #region Set Alpha
    void SetAlpha(GameObject bar, float alpha)
    {
        SetSpriteChildAlpha("Content/BgImg", bar, alpha);
        SetSpriteChildAlpha("Content/Face", bar, alpha);
        SetSpriteChildAlpha("Content/Light_long", bar, alpha);
        SetSpriteChildAlpha("Content/Light_short", bar, alpha);
    }

    void SetSpriteChildAlpha(string spPath, GameObject bar, float alpha)
    {
        // Each bar prefab needs these child paths, since a missing one leaves FindChild with
        // nothing to call GetComponent on. Only alpha changes and the RGB values are kept.
        UISprite spSkillIcon = bar.transform.FindChild(spPath).GetComponent<UISprite>();
        Color color = spSkillIcon.color;
        spSkillIcon.color = new Color(color.r, color.g, color.b, alpha);
    }
    #endregion

    #region Focus Target Effect
    /// <summary>
    /// The caster comes first and victims equal to the caster are skipped. Gesture camera movement
    /// is interrupted before the camera focuses, and ReleseTarget reverses the focus, the slowdown
    /// and the hidden UI.
    /// </summary>
    void FocusTarget(GameObject caster, List<GameObject> victims)
    {

        List<GameObject> focusTargets = new List<GameObject>();
        focusTargets.Add(caster);

        for (int i = 0; i < victims.Count; i++)
        {
            if (caster != victims[i])
                focusTargets.Add(victims[i]);
        }

        cameraCtrl.InterruptMoveingCameraByGesture();
        cameraCtrl.OnFocuseTarget(focusTargets);
        SlowCamera(true);
        HideBattleUI(true);
    }

    void ReleseTarget()
    {
        cameraCtrl.ReleaseCamera();
        SlowCamera(false);
        HideBattleUI(false);
    }

    void SlowCamera(bool isSlow)
    {
        if (isSlow)
            Time.timeScale = 0.5f;
        else
            Time.timeScale = BattleAccCtrl.kAccFactorArray[BattleAccCtrl.kAccRatio];
    }

    void HideBattleUI(bool isHide)
    {
        _uiCtrl.ShowTopUI(!isHide, false);
    }
    #endregion

    #region Internal Methods
    CardFaction GetFactionOfBar(GameObject skillBar)
    {
        return skillBar.GetComponent<SkillScreenCenterBarCtrl>().Faction;
    }
    #endregion

}
