/*
 * Builds the card filter bar: ShowCardFilter instantiates the prefab inactive, and init places it
 * under a parent on the given layer and shows or hides the two optional buttons. Awake wires each
 * filter button to open the MiniBoxCardFilter dropdown for its category. RefreshBtnLabes writes a
 * chosen option's text onto the matching button label.
 */
using UnityEngine;

public class ResortCardList : MonoBehaviour
{
    private static ResortCardList _instance = null;

    public GameObject BtnResort_Rarity;
    public GameObject BtnResort_DifferentValue;
    public GameObject BtnResort_Kind;
    public GameObject BtnResort_Job;
    public GameObject BtnResort_Country;
    public GameObject BtnFujiang;
    public GameObject BtnAsc;

    /// <summary>
    /// Indexed by category: 0 country, 1 job, 2 kind, 3 rarity, 4 the different-value filter and 6
    /// the Fujiang filter, as RefreshBtnLabes writes them.
    /// </summary>
    public UILabel[] btnlabel;

    private void Awake()
    {
        // Each category button opens its own dropdown; BtnAsc gets no handler here.
        UIEventListener.Get(BtnResort_Country).onClick = ResortByCountry;
        UIEventListener.Get(BtnResort_Job).onClick = ResortByJob;
        UIEventListener.Get(BtnResort_Kind).onClick = ResortByKind;
        UIEventListener.Get(BtnResort_Rarity).onClick = ResortByRarity;
        UIEventListener.Get(BtnResort_DifferentValue).onClick = ResortByDifferentValue;
        UIEventListener.Get(BtnFujiang).onClick = ChooseFujiang;
    }

    private void Start()
    {
        for (int i = 0; i < btnlabel.Length; i++)
        {
            // Labels are filled from Strings.ZBtnslabel by position, so that array must have an
            // entry for every label.
            btnlabel[i].text = Strings._(Strings.ZBtnslabel[i], true);
        }
    }

    private void Update()
    {

    }

    public static GameObject ShowCardFilter(Transform parnet, Vector3 localPos, float localScale = 1f,
        string layer = "Default", bool isNeedShowBtnFujiang = false,bool isNeedShowBtnAsc = false)
    {
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/cardEdit/CardFilter")) as GameObject;
        go.name = "CardFilter";
        // Kept inactive while init reparents, rescales and changes its layer; init activates it as
        // its last step.
        go.SetActive(false);

        ResortCardList script = go.GetComponent<ResortCardList>();
        script.init(parnet, localPos, localScale, layer, isNeedShowBtnFujiang, isNeedShowBtnAsc);
        return go;
    }

    void init(Transform parnet, Vector3 localPos, float localScale,
        string layer,bool isNeedShowBtnFujiang,bool isNeedShowBtnAsc)
    {
        Common.ChangeLayerTo(this.transform, layer);
        this.transform.parent = parnet;
        this.transform.localPosition = localPos;
        // A single float scales all three axes equally.
        this.transform.localScale = localScale * Vector3.one;
        this.BtnFujiang.SetActive(isNeedShowBtnFujiang);
        this.BtnAsc.SetActive(isNeedShowBtnAsc);
        this.gameObject.SetActive(true);
    }

    void ResortByCountry(GameObject goEvent)
    {
        // Each dropdown opens 25 units above its button's local position, with that category's
        // option strings and filter kind.
        MiniBoxCardFilter.GetInstance()
            .ShowMiniBox(BtnResort_Country.transform.localPosition + new Vector3(0, 25),
            Strings.Array(Strings.cardFilterCountry), MiniBoxCardFilter.NowFilter.Country);
    }
    void ResortByJob(GameObject goEvent)
    {
        MiniBoxCardFilter.GetInstance()
            .ShowMiniBox(BtnResort_Job.transform.localPosition + new Vector3(0, 25),
            Strings.Array(Strings.cardFilterJob), MiniBoxCardFilter.NowFilter.Job);
    }
    void ResortByKind(GameObject goEvent)
    {
        MiniBoxCardFilter.GetInstance()
            .ShowMiniBox(BtnResort_Kind.transform.localPosition + new Vector3(0, 25),
            Strings.Array(Strings.cardFilterKind), MiniBoxCardFilter.NowFilter.ArmyKind);
    }
    void ResortByRarity(GameObject goEvent)
    {
        MiniBoxCardFilter.GetInstance()
            .ShowMiniBox(BtnResort_Rarity.transform.localPosition + new Vector3(0, 25),
            Strings.Array(Strings.cardFilterRarity), MiniBoxCardFilter.NowFilter.Rarity);
    }
    void ResortByDifferentValue(GameObject goEvent)
    {
        MiniBoxCardFilter.GetInstance()
            .ShowMiniBox(BtnResort_DifferentValue.transform.localPosition + new Vector3(0, 25),
            Strings.Array(Strings.cardFilterDifferentValue), MiniBoxCardFilter.NowFilter.DifferentValue);
    }

    void ChooseFujiang(GameObject goEvent)
    {
        MiniBoxCardFilter.GetInstance()
             .ShowMiniBox(BtnFujiang.transform.localPosition + new Vector3(0, 25),
             Strings.Array(Strings.cardFilterFujiangAndSex), MiniBoxCardFilter.NowFilter.Fuijang);
    }

    public void RefreshBtnLabes(string labelName, MiniBoxCardFilter.NowFilter currFilter)
    {
        // Empty or null labels leave every button unchanged.
        if (!string.IsNullOrEmpty(labelName))
        {
            switch (currFilter)
            {
                case MiniBoxCardFilter.NowFilter.Rarity:
                    // Choosing this rarity option puts the rarity category title back on the
                    // button instead of the option's text; country, job and kind do the same with
                    // their own option index.
                    if (labelName.Equals(Strings._(Strings.cardFilterRarity[5])))
                    {
                        labelName = Strings._(Strings.CardFilterTitles[3]);
                    }
                    btnlabel[3].text = labelName;
                    break;
                // Different-value and Fujiang choices are always shown as chosen.
                case MiniBoxCardFilter.NowFilter.DifferentValue:
                    btnlabel[4].text = labelName;
                    break;
                case MiniBoxCardFilter.NowFilter.ArmyKind:
                    if(labelName.Equals(Strings._(Strings.cardFilterKind[3])))
                    {
                        labelName = Strings._(Strings.CardFilterTitles[2]);
                    }
                    btnlabel[2].text = labelName;
                    break;
                case MiniBoxCardFilter.NowFilter.Job:
                    if(labelName.Equals(Strings._(Strings.cardFilterJob[6])))
                    {
                        labelName = Strings._(Strings.CardFilterTitles[1]);
                    }
                    btnlabel[1].text = labelName;
                    break;
                case MiniBoxCardFilter.NowFilter.Country:
                    if (labelName.Equals(Strings._(Strings.cardFilterCountry[4])))
                    {
                        labelName = Strings._(Strings.CardFilterTitles[0]);
                    }
                    btnlabel[0].text = labelName;
                    break;
                case MiniBoxCardFilter.NowFilter.Fuijang:
                    btnlabel[6].text = labelName;
                    break;                
                // None and unknown filters change nothing.
                case MiniBoxCardFilter.NowFilter.None:
                default:
                    break;
            }
        }
    }
}
