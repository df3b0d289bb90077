/*
 * Opens a dialog that shows the player's current rank and the rewards it can claim. show creates
 * the dialog frame from the prefab path, finds this control among its children and calls init.
 */
using UnityEngine;
using System.Collections.Generic;

public class JiFenAwardFramCtrl : MonoBehaviour
{
    public UILabel rankLabel;
    public UILabel canGet;
    public GameObject awardAnchor;

    #region ntmd

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
    #endregion

    public static void show(int rank,List<AwardData> awards)
    {
        CommonDialogFrameCtrl dialog = CommonDialogFrameCtrl.ShowFrameWithoutCommonBg("ScenePrefabs/Promotion/DynamicActivity/JifenAwardFrame", 1f, 200);
        JiFenAwardFramCtrl ctrl=dialog.GetComponentInChildren<JiFenAwardFramCtrl>();
        ctrl.init(rank, awards);
    }

    private void init(int rank,List<AwardData> awards)
    {
        // The first "#" in the localized text is replaced by the rank, so rank 7 puts "7" in its
        // place.
        rankLabel.text = Strings._(Strings.CurrrentSelfRank, true).Replace("#", rank.ToString());
        canGet.text = Strings._(Strings.CanGet, true);
        AwardItemUICtrl.ShowGrid(awards, awardAnchor, 6, 105, 70, 200, 0.7f, false, "Default");
    }

}
