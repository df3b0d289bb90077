/*
 * Opens a dialog that lists several AwardData icons in a grid, using one of three prefabs: a plain
 * preview, a reward dialog with title, description and effect, or a draggable preview. Each entry
 * point stores its close callback in one static field, so a later call replaces the callback of an
 * earlier dialog. OnFrameClose, wired as each frame's onClose, invokes whatever callback is
 * stored. A null or empty list opens nothing and invokes the callback at once.
 */
using UnityEngine;
using System.Collections.Generic;
using DataTable;

public class AwardDialogCtrl : MonoBehaviour
{
    public delegate void OnAwardDialogClose();

    public UILabel titleLabel;
    public GameObject titleSpriteGo;
    public GameObject AwardItemsAnchor;
    public GameObject awardEffect;
    public GameObject effectBehind;
    public UILabel previewLabel;
    public UILabel descLabel;

    private static OnAwardDialogClose _onAwardDialogClose = null;

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public static void ShowPreview(List<AwardData> awards, bool forDrag = false, int maxCount = 5)
    {
        if (forDrag)
        {
            // The 4 passed here is replaced by maxCount inside the drag overload.
            ShowPreview(awards, null, true, Strings._(Strings.AwardPreview, true), 4, maxCount);
        }
        else
        {
            ShowPreview(awards, null, Strings._(Strings.AwardPreview, true), 4);
        }
    }

    public static void ShowPreview(List<AwardData> awards, OnAwardDialogClose f, string title_, int xCount = 4)
    {
        _onAwardDialogClose = f;
        if (awards == null || awards.Count == 0)
        {
            if (_onAwardDialogClose != null)
            {
                _onAwardDialogClose();
            }
            return;
        }

        CommonDialogFrameCtrl frame = CommonDialogFrameCtrl.ShowFrame("ScenePrefabs/LoginAward/AwardDialogPreview", 0.6f, 600, true);
        // Preview frames ignore clicks on the frame itself, while the reward dialog in Show closes
        // on such a click.
        frame.closeWhenClickFrame = false;
        AwardDialogCtrl ret = frame.GetComponentInChildren<AwardDialogCtrl>();
        frame.onClose = ret.OnFrameClose;
        if (!string.IsNullOrEmpty(title_))
        {
            ret.previewLabel.text = title_;
        }
        // Lays out four per line with spacing 110 and no effect.
        ret.ShowItems(awards, xCount, false, 4, 110);
    }

    public static void Show(List<AwardData> awards, OnAwardDialogClose f = null, string title_ = "", int xCount = 4, string desc = "")
    {
        _onAwardDialogClose = f;
        if (awards == null || awards.Count == 0)
        {
            if (_onAwardDialogClose != null)
            {
                _onAwardDialogClose();
            }
            return;
        }

        CommonDialogFrameCtrl frame = CommonDialogFrameCtrl.ShowFrameWithoutCommonBg("ScenePrefabs/LoginAward/AwardDialog", 1f, 600);
        frame.closeWhenClickFrame = true;
        AwardDialogCtrl ret = frame.GetComponentInChildren<AwardDialogCtrl>();
        frame.onClose = ret.OnFrameClose;

        frame.playScaleShow();

        // A custom title replaces the title sprite. The description is always assigned, so an
        // empty desc clears it.
        if (!string.IsNullOrEmpty(title_) && ret.titleLabel != null)
        {
            ret.titleLabel.text = title_;
            if (ret.titleSpriteGo != null)
            {
                ret.titleSpriteGo.SetActive(false);
            }
        }
        ret.descLabel.text = desc;
        ret.ShowItems(awards, xCount, true, 5, 120);
    }

    public static void ShowPreview(List<AwardData> awards, OnAwardDialogClose f, bool forDrag, string title_, int xCount = 4, int maxCount =4)
    {
        _onAwardDialogClose = f;
        // For the drag preview, the per-line count passed to ShowItems is always maxCount.
        xCount = maxCount;
        if (awards == null || awards.Count == 0)
        {
            if (_onAwardDialogClose != null)
            {
                _onAwardDialogClose();
            }
            return;
        }

        CommonDialogFrameCtrl frame = CommonDialogFrameCtrl.ShowFrame("ScenePrefabs/LoginAward/AwardDialogPreviewDrag", 0.6f, 600, true);
        frame.closeWhenClickFrame = false;
        AwardDialogCtrl ret = frame.GetComponentInChildren<AwardDialogCtrl>();
        frame.onClose = ret.OnFrameClose;
        if (!string.IsNullOrEmpty(title_))
        {
            ret.previewLabel.text = title_;
        }
        ret.ShowItems(awards, xCount, false, xCount, 110);
    }

    void ShowItems(List<AwardData> awards, int xCount, bool isPlayEffect = true, int maxPerLine = 5, int interX = 120)
    {
        float scale = 1;
        // Icons shrink once the list needs more than one line: with 5 per line, 5 awards stay at
        // scale 1 and 6 awards drop to 0.8.
        if (awards.Count <= maxPerLine) { scale = 1f; }
        else if (awards.Count > maxPerLine) { scale = 0.8f; }

        // Icon depth is based on the deepest child of this dialog.
        AwardItemUICtrl.ShowGrid(awards, AwardItemsAnchor, maxPerLine, interX, 120, Common.GetMaxDepthOfChilds(this.gameObject), scale);

        if (isPlayEffect)
        {
            EffectController ec = awardEffect.GetComponent<EffectController>();
            if (ec != null)
            {
                ec.Play(false);
            }
        }
    }

    public bool OnFrameClose()
    {
        if (_onAwardDialogClose != null)
        {
            _onAwardDialogClose();
        }
        // Returns true in every case.
        return true;
    }
}
