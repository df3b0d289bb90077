/*
 * Shows one player slot from a KF_PlayerItemData. show instantiates the prefab, names it by rank
 * and calls InitAndRefresh, which can be called again to repaint the same slot. A slot without
 * face data shows a placeholder background and the tip text. A slot with face data shows level,
 * name, portrait and VIP level, plus a mark when the player is kicked out. Clicking a filled slot
 * asks KuaFuCardSystem for that player's cards and previews them.
 */
using UnityEngine;

public class KF_PlayerItemData
{
	public int rank;
	public KuaFuFaceData faceData;
	public string tip;
	public bool isKickOut;
	public KF_PlayerItemData(int rank,KuaFuFaceData  faceData,string tip = "",bool isKickOut = false)
	{
		this.rank = rank;
		this.faceData = faceData;
		this.tip = tip;
		this.isKickOut = isKickOut;
	}
}
public class kuafu_playerItemCtrl : MonoBehaviour {
    public UILabel lv;
    public UILabel name;
    public UILabel rank;
    public GameObject vipAnchor;
    public GameObject people; 
    public GameObject peopleBG; 
    public GameObject content; 
    public GameObject info;
    public GameObject deadSprite;

    private VipLvCtrl _existVipCtrl;
    private KF_PlayerItemData _currData;

    void Start()
    {
    }

    void Update()
    {

    }


	public static kuafu_playerItemCtrl show(Transform parent,KF_PlayerItemData data,KFProGress stage)
	{
		
		UnityEngine.GameObject go = (UnityEngine.GameObject)  UnityEngine.Object.Instantiate( UnityEngine.Resources.Load("ScenePrefabs/KuaFu/kuaFu_PlayerItem")) as UnityEngine.GameObject;
		// The rank is formatted with "#0000", so rank 12 gives "kuafu_player0012".
		go.name = "kuafu_player"+data.rank.ToString("#0000");
		Transform tf = go.transform;
		tf.parent = parent;
		tf.localPosition = Vector3.zero;
		tf.localScale = Vector3.one;
		kuafu_playerItemCtrl ctrl = go.GetComponent<kuafu_playerItemCtrl>();
		ctrl.InitAndRefresh(data,stage);
		return ctrl;
	}
	/// <summary>
	/// 初始化暨刷新
	/// </summary>
	/// <param name="data">Data.</param>
	public void InitAndRefresh(KF_PlayerItemData data,KFProGress stage)
	{
		_currData = data;
		// Empty slot: the rank label shows the tip text instead of a rank.
		if(data.faceData == null)
		{   
			info.SetActive(false);
			TextureLoader.BeginLoad(peopleBG, "KuaFu/kf_person_bg.png", null);
			rank.text = data.tip;
			vipAnchor.SetActive(false);
            people.SetActive(false);
			
		}
		else 
		{
			KuaFuFaceData playerData = data.faceData;
			content.SetActive(true);
			rank.text = string.Empty;
			lv.text = playerData.level.ToString();
			name.text =playerData.name;
			// The local player's own name, where gpId equals selfGpId, gets a different colour
			// from everyone else's.
			if(playerData.gpId == playerData.selfGpId)
			{
				name.color = new Color(0.6117647f,1f,0.5137255f,1f);
			}
			else 
				name.color = new Color(0.99607843f,0.8901961f,0.6862745f,1f);
			TextureLoader.BeginLoad(people, "Persons/king_p_"+playerData.faceId+".png", null);
            // The VIP control is created on the first filled refresh and only updated after that.
            if (_existVipCtrl == null)
            {
				_existVipCtrl = VipLvCtrl.ShowVip(vipAnchor.transform,7,false,playerData.vipLevel);
            }
            else
            {
                _existVipCtrl.RefreshLv(playerData.vipLevel);
            }
            vipAnchor.SetActive(true);
            peopleBG.SetActive(false);
			info.SetActive(true);

			if (data.isKickOut)
			{				
				deadSprite.SetActive(true);
			}
			else
			{
				deadSprite.SetActive(false);
			}
		}

	}
    private void OnClickItem()
    {
        if (_currData.faceData != null)
        {
			KuaFuFaceData playerData = _currData.faceData;
			// On success the result is a dictionary keyed by gpId, and only the entry for this
			// player is previewed. On failure a mini alert shows the player's name followed by the
			// KuaFu_NoChoosedCards text.
			KuaFuCardSystem.inst.GetPlayerCardsByGpId(playerData.gpId,(cardsDic) =>
            {
                foreach(var pair in cardsDic)
                {
                     if(pair.Key==playerData.gpId)
                     {
						KF_choosedCardsPreviewCtrl.ShowByList(pair.Value);
                     }
                }
            },
            () => {
				string tip = playerData.name + Strings._(Strings.KuaFu_NoChoosedCards, true);
                AlertManager.ShowMini(tip);
            });
        }
    }
}
