/*
 * Runs the role-creation screen: six role cards sit in a ring of slots, and swiping or tapping
 * near an edge rotates them so one role is highlighted and becomes the current choice. Changing
 * the choice updates the static selectFace, tweens every card to its new slot, plays that role's
 * voice clip and restarts setFirstCard, which loads the card art and then types out the role's
 * name and description. Show must run before any interaction, because InitRole fills
 * _rolesPosIndex and resets selectFace. OnClickOk cleans the nickname, validates it and hands the
 * name and face to LogonManagerCtrl.CreateRole.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RoleCreateScene : MonoBehaviour
{
    public AudioClip[] audios;

    public GameObject RoleBigImage;
    public GameObject roleImgParent;
    public UILabel txtNickname;
    public LogonManagerCtrl manager;
    /// <summary>
    /// Static, so the choice outlives this component. It is always kept within 1..6 and used as a
    /// 1-based index, with selectFace - 1 indexing the card, audio and description arrays.
    /// </summary>
    public static int selectFace = 3;
    /// <summary>
    /// Static so that Show(true, false) can put back the name typed before the screen was left.
    /// </summary>
    public static string nickName;
    public GameObject[] roles = null;
    public Transform[] rolesAnimPosAndScales = null;
    public UILabel confim;

    private AudioSource _audioSource;

    public float tsDuration = 0.25f;
    public float aniDuration = 0.5f;
    public float waitToShowCardTime = 1.0f;
    /// <summary>
    /// Horizontal mouse travel in pixels that OnDrag treats as a swipe.
    /// </summary>
    public float dragInterToMove = 80f;

    public UILabel tipLabel;
    public KeyDownHelper btnOk;

    private int _nameMaxCount = 12;
    private string _nameCountTip = string.Empty;
    void Awake()
    {
        confim.text = Strings._(Strings.Certain, true);
        _audioSource = Common.PlayMuSicOnce();
        maxSelectFaceId = 6;
        minSelectFaceId = 1;

        // With a configured limit the tip fills "#", "@" and "$" with the title, the limit and
        // half the limit. Without one it uses the default 12, so "#" becomes 12 and "@" becomes
        // 24. int.Parse throws if the config value is not a whole number.
        string ConfigValue = ConfigSystem.GetInstance().GetParamByKey("CreateRoleNameLength");
        if (!string.IsNullOrEmpty(ConfigValue))
        {
            _nameMaxCount = int.Parse(ConfigValue);
            nameInput.maxChars = _nameMaxCount;

            _nameCountTip = Strings._(Strings.InputStringIsTooLongTip, true).Replace("#", Strings._(Strings.NicNameTitle, true)).Replace("@", _nameMaxCount.ToString()).Replace("$", (_nameMaxCount / 2).ToString());
        }
        else
        {
            _nameCountTip = Strings._(Strings.RoleNameTooLong, true)
                .Replace("#", _nameMaxCount.ToString())
                .Replace("@", (_nameMaxCount * 2).ToString());
        }

        tipLabel.text = _nameCountTip;

    }

    void Update()
    {
    }

#region 播放动画
    public GameObject cardTitle;
    public GameObject cardName;
    public GameObject cardTex;
    public UILabel mCurrName;
    public UILabel descLabel;
    public UISprite armyKindIcon;
    public GameObject firstCardGo;
	public Transform effectAnchor;
	public GameObject[] bigTexGos;
    public float ShowNameTime = 0.1f;
    public float ShowDescTime = 0.05f;
    public float firstCardGoAnimDura = 0.2f;

    /// <summary>
    /// These tables are indexed by selectFace - 1, and entries 3..5 repeat entries 0..2. mName and
    /// armyDescs take the Strings entries in the order 0, 2, 1. Their initializers call Strings._
    /// as soon as the component is constructed.
    /// </summary>
    private string[] cardNames = new string[] { "name_dc.png", "name_xq.png", "name_zy.png", "name_dc.png", "name_xq.png", "name_zy.png" };
    private string[] cardTexs = new string[] { "person_dc.png", "person_xq.png", "person_zy.png", "person_dc.png", "person_xq.png", "person_zy.png" };
    private string[] armyIconNames = new string[] { "corps_crossbow", "corps_cavalry", "corps_infantry", "corps_crossbow", "corps_cavalry", "corps_infantry" };
    private string[] mName = new string[]
    {  
        Strings._(Strings.MName[0], true),
        Strings._(Strings.MName[2], true),
        Strings._(Strings.MName[1], true),
        Strings._(Strings.MName[0], true),
        Strings._(Strings.MName[2], true),
        Strings._(Strings.MName[1], true),
    };

    private string[] armyDescs = new string[] 
    {      
        Strings._(Strings.mAbout1[0], true) + "\n\n" + Strings._(Strings.mAbout2[0], true) + "\n\n" + Strings._(Strings.mAbout3[0], true),
        Strings._(Strings.mAbout1[2], true) + "\n\n" + Strings._(Strings.mAbout2[2], true) + "\n\n" + Strings._(Strings.mAbout3[2], true),
        Strings._(Strings.mAbout1[1], true) + "\n\n" + Strings._(Strings.mAbout2[1], true) + "\n\n" + Strings._(Strings.mAbout3[1], true),
        Strings._(Strings.mAbout1[0], true) + "\n\n" + Strings._(Strings.mAbout2[0], true) + "\n\n" + Strings._(Strings.mAbout3[0], true),
        Strings._(Strings.mAbout1[2], true) + "\n\n" + Strings._(Strings.mAbout2[2], true) + "\n\n" + Strings._(Strings.mAbout3[2], true),
        Strings._(Strings.mAbout1[1], true) + "\n\n" + Strings._(Strings.mAbout2[1], true) + "\n\n" + Strings._(Strings.mAbout3[1], true),
    };
#endregion
    private int maxSelectFaceId;
    private int minSelectFaceId;
    /// <summary>
    /// PreloadTextures runs after either branch, including when hiding. Its callback restarts
    /// setFirstCard.
    /// </summary>
    public void Show(bool isShow, bool isFirstIn = true)
    {
        if (isShow == true)
        {
            gameObject.SetActive(true);
            if (isFirstIn == true)
            {
                InitRole();
				StartCoroutine(delayOperateNet());
            }
            else
            {
                txtNickname.text = nickName;
                PlayFirstSound();
            }
        }
        else
        {
            gameObject.SetActive(false);          
        }
        PreloadTextures();
    }

	private IEnumerator delayOperateNet()
	{
		// Waits one frame before the server check runs.
		yield return 0;
		
        DataHelper.GetInstance().JudgeConnectCurrentSvr(delegate
        {
			LogonManagerCtrl.inst.RequestLogWithoutBack("StoryDialog");
        });
	}
    
    void InitRole()
    {
        // Role i starts in slot i + 1 and selectFace is 3, so roles[2] starts in slot 3, the
        // highlighted slot in playAni.
        _rolesPosIndex = new List<int>() { 1, 2, 3, 4, 5, 6 };
        selectFace = 3;
        nickName = string.Empty;
        FirstPlot.ShowFirstPlot(transform, this);
        txtNickname.text = Common.RandomName(true);
    }

    List<int> _rolesPosIndex;  

    private bool dragged = false;
    /// <summary>
    /// Clearing _isPressed lets one drag step the ring only once. The dragged flag stops the
    /// release from also counting as an edge tap.
    /// </summary>
    private void OnDrag()
    {
        if (_isPressed == false)
        {
            return;
        }
        Vector3 addPos = Input.mousePosition;
        // Dragging right shows the previous role and dragging left shows the next one.
        if (addPos.x > pressPos.x + dragInterToMove)
        {
            clickBefore();
            _isPressed = false;
            dragged = true;
        }
        else if (addPos.x < pressPos.x - dragInterToMove)
        {
            clickNext();
            _isPressed = false;
            dragged = true;
        }
    }

    private bool _isPressed = false;
    private Vector3 pressPos;
    private void OnPress(bool isPress)
    {
        if (isPress == true)
        {
            _isPressed = true;
            pressPos = Input.mousePosition;
        }
        else
        {
            _isPressed = false;
            if (dragged == false)
            {
                OnMouseUped();
            }
        }
        // Reset on press and on release, so each gesture starts clean.
        dragged = false;
    }

    void OnMouseUped()
    {
        Vector3 loSpace = worldPosToLocalPos(Input.mousePosition);

        // These are local x thresholds. A release at x >= 136 or x <= -150 steps the ring, and a
        // release between them does nothing.
        if (loSpace.x >= 136)
        {
            clickNext();
        }
        else if (loSpace.x <= -150)
        {
            clickBefore();
        }
    }

    /// <summary>
    /// 世界坐标系转换局部坐标系
    /// </summary>
    /// <param name="pos">世界坐标</param>
    /// <returns>局部坐标</returns>
    Vector3 worldPosToLocalPos(Vector3 pos)
    {
        var screenPos = Camera.main.WorldToScreenPoint(this.transform.position);
        // The mouse's screen position is turned into world space and then into this transform's
        // local space.
        var worldPos = Camera.main.ScreenToWorldPoint(new Vector3(pos.x, pos.y, pos.z));
        var locationPos = this.transform.InverseTransformPoint(worldPos);
        return locationPos;
    }

    void clickBefore()
    {
      
        // Moves back by one and wraps from face 1 to maxSelectFaceId. For example, face 1 becomes
        // 6.
        if (selectFace - 1 > minSelectFaceId - 1)
        {
            Changerole(selectFace - 1,true);
        }
        else
        {
            Changerole(maxSelectFaceId,true);
        }

    }

    void clickNext()
    {
        // Moves forward by one and wraps from 6 to minSelectFaceId.
        if (selectFace + 1 <= maxSelectFaceId)
        {
            Changerole(selectFace + 1,false);
        }
        else
        {
            Changerole(minSelectFaceId,false);
        }
    }


    /// <summary>
    /// Shifts every role's slot by one in the opposite direction to the selection change. This
    /// keeps roles[selectFace - 1] in slot 3. For example, clickNext from face 3 to 4 moves
    /// roles[3] from slot 4 to slot 3. A role that wraps past either end is passed isCircleEnd so
    /// that it jumps instead of sliding.
    /// </summary>
    void Changerole(int index,bool isBefore)
    {
        selectFace = index;
        PlayFirstSound();
        int start = minSelectFaceId - 1;
        int end = maxSelectFaceId;
        if (isBefore)
        {
            for (int i = start; i < end; i++)
            {
                int temp = _rolesPosIndex[i] + 1;
                if (temp > maxSelectFaceId)
                {
                    _rolesPosIndex[i] = minSelectFaceId ;
                    StartCoroutine(playAni(roles[i], _rolesPosIndex[i], true));
                }
                else
                {
                    _rolesPosIndex[i] = temp;
                    StartCoroutine(playAni(roles[i], _rolesPosIndex[i], false));
                }
            }
        }
        else
        {
            for (int i = start; i < end; i++)
            {
                int temp = _rolesPosIndex[i] - 1;
                if (temp < minSelectFaceId)
                {
                    _rolesPosIndex[i] = maxSelectFaceId;
                    StartCoroutine(playAni(roles[i],_rolesPosIndex[i], true));
                }
                else
                {
                    _rolesPosIndex[i] = temp;
                    StartCoroutine(playAni(roles[i],_rolesPosIndex[i], false));
                }
            }
        }
        // Starting and stopping by name is what lets StopCoroutine cancel a card reveal that is
        // still running.
        StopCoroutine("setFirstCard");
        StartCoroutine("setFirstCard", false);
    }

    IEnumerator setFirstCard(bool isFirstIn)
    {
        // The card starts almost invisible and grows to full size after aniDuration plus
        // waitToShowCardTime. With the defaults that is 1.5s, followed by a 0.2s tween. The title
        // image loads only on the first showing.
        firstCardGo.transform.localScale = new Vector3(0.01f,0.01f,0.01f);
        if (isFirstIn == true)
        {
            TextureLoader.BeginLoad(cardTitle, "Language/name_cswj.png", delegate(StTxtResponse rst)
            {
                if (rst.gameObject != null && rst.gameObject.GetComponent<UITexture>() != null)
                {
                    rst.gameObject.GetComponent<UITexture>().MakePixelPerfect();
                }
            });
        }
        TextureLoader.BeginLoad(cardName, "Language/" + cardNames[selectFace - 1], delegate(StTxtResponse rst)
        {
            if (rst.gameObject != null && rst.gameObject.GetComponent<UITexture>() != null)
            {
                rst.gameObject.GetComponent<UITexture>().MakePixelPerfect();
            }
        });
        TextureLoader.BeginLoad(cardTex, "CreateRole/" + cardTexs[selectFace - 1], delegate(StTxtResponse rst)
        {
            if (rst.gameObject != null && rst.gameObject.GetComponent<UITexture>() != null)
            {
                rst.gameObject.GetComponent<UITexture>().MakePixelPerfect();
            }
        });
        yield return new WaitForSeconds(aniDuration);
        playEffect(isFirstIn);
        yield return new WaitForSeconds(waitToShowCardTime);
        TweenScale.Begin(firstCardGo, firstCardGoAnimDura, Vector3.one);
        setDescribe(selectFace - 1);
    }

	private void playEffect(bool isFirstIn)
	{
		// No effect is played on the first reveal. Later reveals create the prefab once under
		// effectAnchor, then turn it off and on again to re-enable it.
		if(isFirstIn) return;

		if(_effectCard == null)
		{
			_effectCard = GameObject.Instantiate(Resources.Load("Art/EffectUI/ef_card_icon/prefab/ef_card_icon")) as GameObject;
			Transform tran = _effectCard.transform;
			tran.parent = effectAnchor;
			tran.localPosition = Vector3.zero;
			tran.localScale = Vector3.one;
		}
		else
		{
			_effectCard.SetActive(false);
			_effectCard.SetActive(true);
		}

	}

	private GameObject _effectCard;
    void setDescribe(int index)
    {
        // The name and description are joined with "#" and split apart again in showAnim.
        string str = mName[index] + "#" + armyDescs[index];
        armyKindIcon.spriteName = armyIconNames[index];
        StopCoroutine("showAnim");
        StartCoroutine("showAnim", str);
    }

    IEnumerator showAnim(string str)
    {
        descLabel.text = string.Empty;
        mCurrName.text = string.Empty;
        // Types the name one character per ShowNameTime and then the description one character per
        // ShowDescTime. For example, a 4-character name takes 0.4s with the defaults. Restarting
        // the coroutine clears both labels first.
        string[] strs = str.Split('#');
        if (strs.Length < 2)
        {
            yield break;
        }
        while (mCurrName.text.Length < strs[0].Length)
        {
            mCurrName.text += strs[0][mCurrName.text.Length];
            yield return new WaitForSeconds(ShowNameTime);
        }
        while (descLabel.text.Length < strs[1].Length)
        {
            descLabel.text += strs[1][descLabel.text.Length];
            yield return new WaitForSeconds(ShowDescTime);
        }
    }

    IEnumerator playAni(GameObject roleGo, int posIndex,bool isCircleEnd)
    {
        // Slots 1..6 map to rolesAnimPosAndScales[3..8], so that array needs at least 9 entries.
        int pos = posIndex + 2;
        Transform destiPos = rolesAnimPosAndScales[pos];
        if (isCircleEnd)
        {
            // A wrapping role waits half the animation time and then snaps to its slot, rather
            // than sliding across the ring.
            yield return new WaitForSeconds(aniDuration / 2);
            Transform roleGoTrans = roleGo.transform;
            roleGoTrans.localPosition = rolesAnimPosAndScales[pos].localPosition;
            roleGoTrans.localScale = rolesAnimPosAndScales[pos].localScale; 
            yield break;
        }
        
        //动画
        TweenPosition tPos = TweenPosition.Begin(roleGo, aniDuration, destiPos.localPosition);

        TweenScale.Begin(roleGo, aniDuration, destiPos.localScale);
        // Slot 3 is the selected role and is shown fully opaque. Every other slot fades to an
        // alpha of 128/255.
        if (posIndex == 3)
        {
            TweenColor.Begin(roleGo.GetComponentInChildren<UITexture>().gameObject, aniDuration, Color.white);
        }
        else
        {
            TweenColor.Begin(roleGo.GetComponentInChildren<UITexture>().gameObject, aniDuration, new Color(1, 1, 1, 128 / 255.0f));
        }
    }

    void OnFinishAniLightAlpha(UITweener tweener)
    {
        tweener.gameObject.GetComponentInChildren<UITexture>().color = Color.white;
    }

    void OnFinishAniGrayAlpha(UITweener tweener)
    {
        // Tints the child texture to a dark grey (38/255 per channel).
        tweener.gameObject.GetComponentInChildren<UITexture>().color = new Color(38 / 255.0f, 38 / 255.0f, 38 / 255.0f);
    }

    void PreloadTextures()
    {
        List<string> imgPaths = new List<string>();
        // Preloads king_p_1..6. When caching finishes, the callback fills bigTexGos in order and
        // replays the card reveal as a first showing.
        for (int i = 1; i <= 6; i++)
        {
            imgPaths.Add("Persons/king_p_" + i + ".png");
        }
		
		TextureLoader.BeginPreloadToCache(imgPaths, false, delegate
        {
            loadAllTexture(imgPaths);
            StopCoroutine("setFirstCard");
            StartCoroutine("setFirstCard", true);
            
        });
    }

	private void loadAllTexture( List<string> imgPaths)
	{
		// imgPaths has six entries, so bigTexGos can hold at most six objects.
		for (int i = 0; i < bigTexGos.Length; i++)
		{
			TextureLoader.BeginLoad(bigTexGos[i], imgPaths[i]);
		}
	}
    public GameObject btnRandomName;
    public UIInput nameInput;
    void OnClickRandomName()
    {
        // Faces 1–3 ask for a name with true and faces 4–6 with false.
        bool isMan = selectFace <= 3 ? true : false;
        txtNickname.text = Common.RandomName(isMan);
    }

    void OnSubmit()
    {
        // Shows the user the cleaned name: special characters replaced, then ChangeOffString
        // applied, then trimmed.
        string PlayerName = Common.ReplaceSpecialChars(txtNickname.text);

        PlayerName = Common.ChangeOffString(PlayerName);

        PlayerName = PlayerName.Trim();

        nameInput.text = PlayerName;
    }

	public void OnClickOk()
	{
        LogonManagerCtrl.inst.RequestLogWithoutBack("SelectRole");

		Debug.Log("the selected face is:"+selectFace);
        nickName = Common.ReplaceSpecialChars(txtNickname.text);
        nickName = nickName.Trim();

        // The checks run in order: an empty name is rejected first, then a name that
        // ChangeOffString would alter, then one whose GetLengthDistinguishEnglish length exceeds
        // _nameMaxCount. Only a name that passes all three reaches CreateRole. The face is passed
        // both as selectFace and as its 0-based index.
        if (nickName.Length == 0)
        {
            AlertManager.ShowMini(Strings._(Strings.InputRoleName, true));
            return;
        }

        string PlayerName = Common.ChangeOffString(nickName);
        if (string.Compare(PlayerName, nickName) != 0)
        {
            AlertManager.ShowMini(Strings._(Strings.OffString, true));
            return;
        }

        if (Common.GetLengthDistinguishEnglish(nickName) > _nameMaxCount)
        {
            AlertManager.ShowMini(_nameCountTip);
            return;
        }

        Common.SetCustEvent(7);
        LogonManagerCtrl.inst.RequestLogWithoutBack("SelectCardAndCreateRole");
		manager.CreateRole(nickName, selectFace, selectFace - 1, string.Empty);
    }

    public void PlayFirstSound()
    {
        // audios needs an entry for every face. The clip plays on the source returned by
        // Common.PlayMuSicOnce in Awake.
        if (audios[selectFace - 1] != null && _audioSource != null)
        {
            _audioSource.PlayOneShot(audios[selectFace -1]);
        }
    }
	
	void OnDestroy()
	{
		_effectCard = null;
	}
}
