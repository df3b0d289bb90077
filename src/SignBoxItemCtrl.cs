/*
 * Shows one sign-in box at a set position, either closed as a gift image or open with its first
 * award and a has-signed symbol. Show instantiates and positions the prefab from SignBoxData and
 * calls Init. The CurrData setter re-runs Init, and SignSuccess switches a box to the open state
 * with its effect.
 */
using System.Collections.Generic;
using UnityEngine;

public class SignBoxData {
    public List<AwardData> awards;
    public int boxId;
    public int id2;
    public Vector3 pos;
    public bool hasSign;

    public SignBoxData(List<AwardData> awards, int boxId, int id2, Vector3 pos, bool hasSign) {
        this.awards = awards;
        this.boxId = boxId;
        this.id2 = id2;
        this.pos = pos;
        this.hasSign = hasSign;
    }
}

public class SignBoxItemCtrl : MonoBehaviour {
    public GameObject awardAnchor;
    public GameObject hasSignSymbol;
    public GameObject giftImg;
    public GameObject effectGo;

    private SignBoxData _currData;

    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
    }

    /// <summary>
    /// Assigning redraws the box through Init, so a new SignBoxData can be shown on an existing
    /// item.
    /// </summary>
    public SignBoxData CurrData {
        get { return _currData; }
        set {
            _currData = value;
            Init(_currData);
        }
    }

    public static SignBoxItemCtrl Show(SignBoxData data, Transform anchor) {
        GameObject childGo = Instantiate(Resources.Load("ScenePrefabs/Promotion/DynamicActivity/SignBoxItem")) as GameObject;
        Transform childTF = childGo.transform;
        // Zero-pads id2 to six digits: id2 7 gives signBox000007.
        childGo.name = "signBox" + data.id2.ToString("#000000");
        childTF.parent = anchor;
        childTF.localPosition = data.pos;
        childTF.localScale = Vector3.one;

        SignBoxItemCtrl ctrl = childGo.GetComponent<SignBoxItemCtrl>();
        ctrl.Init(data);

        return ctrl;
    }

    private void Init(SignBoxData data) {
        _currData = data;
        TextureLoader.BeginLoad(giftImg, "OtherTextures/gift_1.png");

        if (data.hasSign) {
            ShowAward(true);
            showHasSignSymbol();
        }
        else {
            ShowAward(false);
            hasSignSymbol.SetActive(false);
        }
    }

    private void showHasSignSymbol() {
        TextureLoader.BeginLoad(hasSignSymbol, "Language/activity_chapter_ylq.png");
        hasSignSymbol.SetActive(true);
    }

    public void SignSuccess() {
        // SignBoxData is a class, so every holder of the same data object sees this flag change.
        _currData.hasSign = true;
        effectGo.SetActive(true);
        showHasSignSymbol();
        ShowAward(true);
    }

    public void ShowAward(bool isShow) {
        Common.ClearAllOldContents(awardAnchor.transform);
        // The gift image is hidden through alpha rather than deactivated. Only awards[0] is shown,
        // so the list must hold at least one entry whenever isShow is true.
        giftImg.GetComponent<UITexture>().alpha = isShow ? 0 : 1;
        if (isShow) {
            GameObject awardItem = AwardItemUICtrl.Show(_currData.awards[0], awardAnchor);
        }
    }
}
