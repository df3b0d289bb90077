using UnityEngine;

/// <summary>
/// One slot for a card: its zero-based position and the card model, where a null card means the
/// slot is empty.
/// </summary>
public class EquipHangUpAddCardData
{
    public int index;
    public CardModel cm;
    public EquipHangUpAddCardData(int index, CardModel cm)
    {
        this.index = index;
        this.cm = cm;
    }
}

/// <summary>
/// Show instantiates the slot prefab under an anchor, raises its children's depth and calls Init.
/// Refresh swaps the card in place. A click reports the slot index through the callback.
/// </summary>
public class EquipHangUpAddCardItemCtrl : MonoBehaviour
{
    public GameObject cardAnchor;
    public BoxCollider thisBc;
    private EquipHangUpAddCardData _currData;
    private CallBackInt _onClickCallBack;
    private LoadSimpleCard _currCard;
    private int _addDepth;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public static EquipHangUpAddCardItemCtrl Show(Transform anchor, EquipHangUpAddCardData data, int addDepth, CallBackInt onClickCallBack, bool canBeOnClick)
    {
        GameObject diaGo = Instantiate(Resources.Load("ScenePrefabs/Fengdi/EquipHangUpAddCardItem")) as GameObject;
        Transform diaTForm = diaGo.transform;
        // "#0000" pads to four digits using a one-based number, so index 11 gives "item0012".
        diaGo.name = "item" + (data.index + 1).ToString("#0000");
        diaTForm.parent = anchor;
        diaTForm.localScale = Vector3.one;
        diaTForm.localPosition = Vector3.zero;

        Common.AddDepthOfChilds(diaGo, addDepth);
        EquipHangUpAddCardItemCtrl eec = diaGo.GetComponent<EquipHangUpAddCardItemCtrl>();
        eec.Init(data, addDepth, onClickCallBack, canBeOnClick);

        return eec;
    }

    private void Init(EquipHangUpAddCardData data, int addDepth, CallBackInt onClickCallBack, bool canBeOnClick)
    {
        _currData = data;
        _onClickCallBack = onClickCallBack;
        _addDepth = addDepth;
        this.refreshUIByCm(canBeOnClick);
    }

    private void refreshUIByCm(bool canBeOnClick)
    {
        // The item's own collider decides whether it takes clicks.
        thisBc.enabled = canBeOnClick;
        CardModel cm = this._currData.cm;
        if (cm == null)
        {
            // An empty slot hides the anchor but keeps _currCard, so a later card reuses that
            // view.
            cardAnchor.SetActive(false);
        }
        else
        {
            cardAnchor.SetActive(true);
            // An existing card view is refreshed in place rather than stacking another one.
            if (this._currCard != null)
            {
                _currCard.RefreshAwardItemByData(null, cm, false, false, false, string.Empty, true,false);
            }
            else
            {
                // The first card is created at half scale, at addDepth + 15. Its own collider is
                // then turned off so the card itself does not take the click.
                _currCard = LoadSimpleCard.ShowSimpleCard(null, cm, this.cardAnchor, Vector3.zero, 0.5f, this._addDepth + 15, false, false, true, "Default");
                BoxCollider bc = _currCard.gameObject.GetComponent<BoxCollider>();
                if (bc != null)
                {
                    bc.enabled = false;
                }
            }
        }
    }

    public void Refresh(CardModel cm, bool canBeOnClick)
    {
        _currData.cm = cm;
        this.refreshUIByCm(canBeOnClick);
    }

    void OnClick()
    {
        // The callback is optional; without one, clicks do nothing.
        if (_onClickCallBack != null)
        {
            _onClickCallBack(_currData.index);
        }
    }

}
