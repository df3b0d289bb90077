/*
 * Shows an opponent's card group in a fixed set of slots and keeps the cards' effects visible only
 * while the row is on screen. Show instantiates the slots and records the layer and effect
 * setting. RefreshUI then binds a parent row and a UIPanel and fills the slots, after which Update
 * checks the row's visibility every frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class TelvarelJiRankItemCardsCtrl : MonoBehaviour
{
    /// <summary>
    /// The two lists are matched by index: cards[i] is shown or hidden, and existCarsScript[i]
    /// loads that slot's card. Both need at least as many entries as the group has cards.
    /// </summary>
    public GameObject[] cards;
    public List<LoadSimpleCard> existCarsScript;

    private JingjiItemCtrl _parentCtrl;
    private RevengeRivalUICtrl _revengeCtrl;
    private UIPanel _panel;
    private string _layer = string.Empty;
    private bool _isShowJueXingEffect = true;

    void Start()
    {

    }

    void Update()
    {
        // Nothing happens until RefreshUI sets a panel. A JingjiItemCtrl row is checked first, and
        // a revenge row only when there is none. Effects turn off when either background sprite is
        // outside the panel and back on when both are inside.
        if (_panel != null)
        {
            if (_parentCtrl != null)
            {
                if (!_panel.IsVisible(_parentCtrl.bgBottomSprite)
                    || !_panel.IsVisible(_parentCtrl.bgTopSprite))
                {
                    for (int i = 0; i < existCarsScript.Count; i++)
                    {
                        if (existCarsScript[i] != null)
                        {
                            existCarsScript[i].juexingEffectAnchor1.gameObject.SetActive(false);
                        }

                    }
                }
                else
                {
                    for (int i = 0; i < existCarsScript.Count; i++)
                    {
                        if (existCarsScript[i] != null)
                        {
                            existCarsScript[i].juexingEffectAnchor1.gameObject.SetActive(true);
                        }

                    }
                }
            }
            else if (_revengeCtrl)
            {
                if (!_panel.IsVisible(_revengeCtrl.bgBottomSprite) || !_panel.IsVisible(_revengeCtrl.bgTopSprite))
                {
                    for (int i = 0; i < existCarsScript.Count; i++)
                    {
                        if (existCarsScript[i] != null)
                        {
                            existCarsScript[i].juexingEffectAnchor1.gameObject.SetActive(false);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < existCarsScript.Count; i++)
                    {
                        if (existCarsScript[i] != null)
                        {
                            existCarsScript[i].juexingEffectAnchor1.gameObject.SetActive(true);
                        }
                    }
                }
            }
        }







    }

    public static TelvarelJiRankItemCardsCtrl Show(Transform parent, int addDepth = 0, string layer = "3DUI", bool isShowJueXingEffect = true)
    {
        GameObject _self = Instantiate(Resources.Load("ScenePrefabs/Jingji/jingjiRankItemCards")) as GameObject;
        Transform t = _self.transform;
        t.parent = parent;
        t.localScale = Vector3.one;
        t.localPosition = Vector3.zero;

        // A depth of 0 or the default "3DUI" layer leaves the prefab as loaded. The layer and
        // effect flag are kept so RefreshUI can pass them to each card.
        if (addDepth != 0)
        {
            Common.AddDepthOfChilds(_self, addDepth);
        }
        if (layer != "3DUI")
        {
            Common.ChangeLayerTo(t, layer);
        }
        TelvarelJiRankItemCardsCtrl ctrl = _self.GetComponent<TelvarelJiRankItemCardsCtrl>();
        ctrl._layer = layer;
        ctrl._isShowJueXingEffect = isShowJueXingEffect;
        return ctrl;
    }

    public void RefreshUI(Transform parent, CardGroupModel group, JingjiItemCtrl parentCtrl, UIPanel panel, RevengeRivalUICtrl revengeCtrl = null)
    {
        transform.parent = parent;
        _parentCtrl = parentCtrl;
        _revengeCtrl = revengeCtrl;
        _panel = panel;
        transform.localPosition = Vector3.zero;

        List<CardModel> cardsData = group.GetCardModelList(true);
        List<LoadCardBase> loadCardS = new List<LoadCardBase>();
        // Null entries hide their slot. Slots beyond the list's count keep whatever state they
        // already had.
        for (int i = 0; i < cardsData.Count; i++)
        {
            if (cardsData[i] != null)
            {
                cards[i].SetActive(true);
                existCarsScript[i].RefreshAwardItemByData(group, cardsData[i], false, true, false, _layer, _isShowJueXingEffect);
                existCarsScript[i].juexingEffectAnchor1.gameObject.SetActive(true);
                ClickCardBehaviour ccb = existCarsScript[i].GetComponent<ClickCardBehaviour>();
                loadCardS.Add(existCarsScript[i]);
                // Each card is added to loadCardS before its ClickCardBehaviour is given the list.
                // So when each call is made, the first card's list holds one script, the second's
                // two, and so on.
                ccb.willShowInfoWithScripts(loadCardS);
            }
            else
            {
                cards[i].SetActive(false);
            }
        }
    }
}
