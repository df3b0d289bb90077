/*
 * Shows the cost of a discovery by switching between a tongqian and a yuanbao display and writing
 * the amount from the cost field that matches the discovery type.
 */
using UnityEngine;

public class discoveryCostCtrl : MonoBehaviour {
    public GameObject tongQian;
    public GameObject yuanBao;

    private GameObject _curCostType;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Village discoveries show ChunCost in tongqian, county discoveries JunCost in yuanbao, and
    /// state discoveries ZhouCost in yuanbao. Any other type leaves both displays and _curCostType
    /// as they were.
    /// </summary>
    public void setCost(DiscoveryData data) {

        if (data.discoveryType == DiscoveryType.VillageDiscovery) {
            _curCostType = tongQian;
            tongQian.SetActive(true);
            yuanBao.SetActive(false);
            tongQian.GetComponentInChildren<UILabel>().text = data.ChunCost.num.ToString();

        }
        if (data.discoveryType == DiscoveryType.CountyDiscovery)
        {
            _curCostType = yuanBao;
            tongQian.SetActive(false);
            yuanBao.SetActive(true);
            yuanBao.GetComponentInChildren<UILabel>().text = data.JunCost.num.ToString();

        }
        if (data.discoveryType == DiscoveryType.StateDiscovery)
        {
            _curCostType = yuanBao;
            tongQian.SetActive(false);
            yuanBao.SetActive(true);
            yuanBao.GetComponentInChildren<UILabel>().text = data.ZhouCost.num.ToString();
        
        }
    }
}
