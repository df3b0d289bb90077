/*
 * Plain data holders for one guide step: GuideData gathers the dialog, button, drag and audio
 * settings for the step, and GuideDataDrag holds the transforms used when the step is a drag.
 * Neither class has behaviour beyond storing values.
 */
using UnityEngine;

public class GuideData
{
    public bool isShowDialog;
    public Vector3 dialogPos;
    public string talkContent;
    public Vector3 btnPos;
    public GuideClickBtnDir clickBtnDir;
    public Vector3 btnDirRotate;
    public bool isDrag;
    public bool isOnlyShowDialog;
    public GuideDataDrag dragData;
    public int addDepth;
    /// <summary>
    /// Defaults to true, so a step brings its target to the top unless the step turns this off.
    /// </summary>
    public bool isNeedToTop = true;
    public bool isFlag;
    public bool isChangeMengbanTo3D;
    /// <summary>
    /// Starts empty rather than null, so string checks on it need no null guard.
    /// </summary>
    public string audioName = string.Empty;
    public int sysId; 
}

public class GuideDataDrag
{
    public Vector3 pos;
    public Vector3 rotation;
    public Vector3 scale;
    public Vector3 fingerPos;
    public Vector3 fingerRotation;
    public Vector3 fingerSlideInter;

    public GuideDataDrag(Vector3 _pos, Vector3 _rotation, Vector3 _scale, Vector3 _fingerPos, Vector3 _fingerRotation, Vector3 _fingerSlideInter)
    {
        this.pos = _pos;
        this.rotation = _rotation;
        this.scale = _scale;
        this.fingerPos = _fingerPos;
        this.fingerRotation = _fingerRotation;
        this.fingerSlideInter = _fingerSlideInter;
    }
}
