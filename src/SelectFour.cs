/*
 * Drives a four-way character pick screen. Every per-choice table has four entries indexed by
 * _mSelectIndex 0..3: names, three description lines, army icon, name sprite, and the portrait,
 * figure and background paths. Show(true) resets the selection, selects choice 0 and preloads all
 * textures; the FigureSelect handlers switch choices through SetSelectBox, which swaps images and
 * icons and restarts the text animation in SetDescribe. FixedUpdate then types out the name and
 * three lines one character at a time, and OnClickOk creates the role with the chosen index.
 */
using UnityEngine;
using DataTable;
using System.Collections.Generic;
public class SelectFour : MonoBehaviour 
{
    public AudioClip[] audios;
    private float mDeltaTime;

    public LogonManagerCtrl manager;
    public float FadeTime = 1f;
    public float ShowNameTime = 0.1f;
    public float ShowAboutTime = 0.05f;
    /// <summary>
    /// -1 marks no selection; Show resets to it so that the following SetSelectBox(0) is not
    /// skipped by its same-index check.
    /// </summary>
    private int _mSelectIndex = -1;

    /// <summary>
    /// Filled through Strings._ when the component is constructed. Like the sprite and path arrays
    /// below, each array must hold an entry for every index 0..3.
    /// </summary>
    private string[] mName = new string[4]                              {   Strings._(Strings.MName[0],true), 
                                                                            Strings._(Strings.MName[1],true), 
                                                                            Strings._(Strings.MName[2],true), 
                                                                            Strings._(Strings.MName[3],true)};
    private string[] mAbout1 = new string[4]        {   Strings._(Strings.mAbout1[0],true) ,
                                                        Strings._(Strings.mAbout1[1],true) ,
                                                        Strings._(Strings.mAbout1[2],true), 
                                                        Strings._(Strings.mAbout1[3],true)  };
    private string[] mAbout2 = new string[4]        {   Strings._(Strings.mAbout2[0],true) ,
                                                        Strings._(Strings.mAbout2[1],true) ,
                                                        Strings._(Strings.mAbout2[2],true) ,
                                                        Strings._(Strings.mAbout2[3],true) };
    private string[] mAbout3 = new string[4]{   Strings._(Strings.mAbout3[0],true) ,
                                                Strings._(Strings.mAbout3[1],true) ,
                                                Strings._(Strings.mAbout3[2],true),
                                                Strings._(Strings.mAbout3[3],true)  };

    private string[] armyIconNames = new string[] { "corps_crossbow", "corps_infantry", "corps_cavalry", "corps_infantry" };

    private string[] cardNames = new string[] { "name_hg", "name_zt", "name_yl", "name_dw" };

    private string[] figurePathsSmall = new string[] { "SelectFour/portrait_dc.png", "SelectFour/portrait_zy.png", "SelectFour/portrait_xq.png", "SelectFour/portrait_dw.png" };

    private string[] figurePathsBig = new string[] { "SelectFour/person_dc.png", "SelectFour/person_zy.png", "SelectFour/person_xq.png", "SelectFour/person_dw.png" };
    
    private string[] figurePathsBigBackground = new string[] { "SelectFour/background_wg.png", "SelectFour/background_zy.png", "SelectFour/background_yl.png", "SelectFour/background_dw.png" };

    private string selectFramePath = "Persons/portrait_frame.png";

    private string threeFaceBgImg = "SelectFour/FigureBackground.png";

    public GameObject SelectBox;

    public UITexture[] smallFigures;
    public UITexture BigFigure;
    public UITexture SelectFaceBackGround;
    public UITexture SelectSmallFace;
    public UITexture smallFaceBg;

    public UISprite armyKindIcon;
    public UISprite nameIcon;

    public UILabel btnConfim;
    public UILabel btnRentrn;

    public UILabel mCurrName;
    public UILabel mCurrAbout1;
    public UILabel mCurrAbout2; 
    public UILabel mCurrAbout3;

    /// <summary>
    /// Order of the typing chain; each state names the label being typed, and None makes
    /// FixedUpdate return at once.
    /// </summary>
    private enum ShowState
    {
        None = 0,
        Name,
        About1,
        About2,
        About3,
    }

    private ShowState mState = ShowState.None;

    private int mStringIndex = 0;
    private AudioSource _audioSource;

    void Awake()
    {        
        btnConfim.text = Strings._(Strings.Certain, true);
        btnRentrn.text = Strings._(Strings.Return, true);
        _audioSource = Common.PlayMuSicOnce();
    }


    public void Show(bool isShow)
    {        
        // The common background is turned off while this screen is shown and back on when it
        // hides.
        manager.ShowCommonBg(!isShow);
        if (isShow)
        {
            _mSelectIndex = -1;
            gameObject.SetActive(true);

            int index = 0; 
                    
            if (_audioSource != null)
            {
                // Requires at least one clip in audios; only the first is played.
                _audioSource.PlayOneShot(audios[index]);
            }
            SetSelectBox(index);

            // Runs after SetSelectBox, because the preload callback indexes the path lists with
            // _mSelectIndex and needs it to be 0..3 by then.
            PreloadTextures();
        }
        else
        {
            gameObject.SetActive(false);
            // Hiding clears the texture cache that PreloadTextures fills.
            TextureLoader.ClearCache(true);
        }
    }

    private void PreloadTextures()
    {
        List<string> imgPathsSmall = new List<string>();
        List<string> imgPathsBig = new List<string>();
        List<string> imgPathsBackGround = new List<string>();

        for (int i = 0; i < figurePathsSmall.Length; i++)
        {
            imgPathsSmall.Add(figurePathsSmall[i]);
        }

        for (int i = 0; i < figurePathsBig.Length; i++)
        {
            imgPathsBig.Add(figurePathsBig[i]);
        }

        for (int i = 0; i < figurePathsBigBackground.Length; i++)
        {
            imgPathsBackGround.Add(figurePathsBigBackground[i]);
        }

        // Every figure texture stays hidden until a loaded image is assigned to it.
        SelectFaceBackGround.gameObject.SetActive(false);
        SelectSmallFace.gameObject.SetActive(false);
        BigFigure.gameObject.SetActive(false);
        for (int i = 0 ; i < smallFigures.Length; i++)
        {
            smallFigures[i].gameObject.SetActive(false);   
        }
        smallFaceBg.gameObject.SetActive(false);

        // One preload of 13 paths: four portraits, four figures, four backgrounds and the shared
        // face background.
        List<string> imgPaths = new List<string>();
        imgPaths.AddRange(imgPathsSmall);
        imgPaths.AddRange(imgPathsBig);
        imgPaths.AddRange(imgPathsBackGround);
        imgPaths.Add(threeFaceBgImg);
        TextureLoader.BeginPreloadToCache(imgPaths, false, (rst) =>
            {
                // Each finished path is matched against the paths for _mSelectIndex as it is when
                // the callback runs. Images for other choices are not assigned, and a selection
                // changed during preloading still receives its own images as they finish.
                if (rst.data.path.Equals(imgPathsSmall[_mSelectIndex]))
                {
                    if (SelectSmallFace != null)
                    {
                        SetTextureWithCached(SelectSmallFace.gameObject, rst.data.path, false);
                    }
                }
                if (rst.data.path.Equals(threeFaceBgImg))
                {
                    if (smallFaceBg != null)
                    {
                        SetTextureWithCached(smallFaceBg.gameObject, rst.data.path, false);
                    }
                }
                if (rst.data.path.Equals(imgPathsBackGround[_mSelectIndex]))
                {
                    if (SelectFaceBackGround != null)
                    {
                        SetTextureWithCached(SelectFaceBackGround.gameObject, rst.data.path, false);
                    }
                }
                if (rst.data.path.Equals(imgPathsBig[_mSelectIndex]))
                {
                    if (BigFigure != null)
                    {
                        SetTextureWithCached(BigFigure.gameObject, rst.data.path, true);
                    }
                }
            }, false);
    }

    private void SetTextureWithCached(GameObject go, string imgPath, bool isNeedMakePerfect = true)
    {
        // The flag only decides whether the target's UITexture is resized with MakePixelPerfect
        // after loading, and only if the target still exists.
        TextureLoader.BeginLoad(go, imgPath, false, 0.2f, (rst) =>
        {
            if (isNeedMakePerfect)
            {
                if (rst.gameObject != null)
                {
                    rst.gameObject.GetComponent<UITexture>().MakePixelPerfect();
                }
            }
        }, false, false, string.Empty);
    }

    public void OnClickBack()
    {
        manager.FromSelectFourToCreateRole();
    }

    void OnClickOk()
    {
        Common.SetCustEvent(7);

		LogonManagerCtrl.inst.RequestLogWithoutBack("SelectCardAndCreateRole");
        // Nickname and face come from RoleCreateScene's static fields; the chosen index is passed
        // straight to CreateRole.
        manager.CreateRole(RoleCreateScene.nickName, RoleCreateScene.selectFace, this._mSelectIndex, string.Empty);
    }	

    void Start()
    {
        Common.SetCustEvent(6);
    }

    void FixedUpdate()
    {
        if (mState == ShowState.None)
        {
            return;
        }

        // Time accumulates across fixed steps and showAnim resets it after each character, so at
        // most one character appears per step. With a 0.02 s step, a ShowNameTime of 0.1 gives
        // roughly one name character every five steps.
        mDeltaTime += Time.fixedDeltaTime;
        switch (mState)
        {
            case ShowState.Name:
                {
                    showAnim(mCurrName, mName[_mSelectIndex], ShowNameTime, ShowState.About1);
                }
                break;
            case ShowState.About1:
                {
                    showAnim(mCurrAbout1, mAbout1[_mSelectIndex], ShowAboutTime, ShowState.About2);                    
                }
                break;
            case ShowState.About2:
                {
                    showAnim(mCurrAbout2, mAbout2[_mSelectIndex], ShowAboutTime, ShowState.About3); 
                }
                break;
            case ShowState.About3:
                {
                    showAnim(mCurrAbout3, mAbout3[_mSelectIndex], ShowAboutTime, ShowState.None);                    
                }
                break;
            default:
                break;
        }
    }

    void showAnim(UILabel label, string str, float showTime, ShowState nextState)
    {
        if (mDeltaTime >= showTime)
        {
            mDeltaTime = 0;
            // An empty string would throw here, so every name and description text must be
            // non-empty.
            label.text += str[mStringIndex];
            ++mStringIndex;
            // After the last character the index resets and the next label starts; "abc" takes
            // three calls that pass the delay.
            if (mStringIndex >= str.ToString().Length)
            {
                mStringIndex = 0;
                mState = nextState;
            }
        }
    }

    void FigureSelect1()
    {
        SetSelectBox(0);
    }
    void FigureSelect2()
    {
        SetSelectBox(1);
    }

    void FigureSelect3()
    {
        SetSelectBox(2);
    }

    void FigureSelect4()
    {
        SetSelectBox(3);
    }

    private void SetSelectBox(int index)
    {
        // Re-selecting the current choice does nothing, so text and images are not restarted.
        if (this._mSelectIndex == index)
        {
            return;
        }
        this._mSelectIndex = index;
        SetDescribe(index);

        SetTextureWithCached(BigFigure.gameObject, figurePathsBig[index], true);
        SetTextureWithCached(SelectFaceBackGround.gameObject, figurePathsBigBackground[index], false);
        SetTextureWithCached(SelectSmallFace.gameObject, figurePathsSmall[index], true);
        // Moves the highlight face onto the parent of the chosen small portrait.
        SelectSmallFace.transform.localPosition = smallFigures[index].transform.parent.transform.localPosition;

        nameIcon.spriteName = cardNames[index];

        // Resizes the name sprite to the new sprite's pixel size.
        nameIcon.MakePixelPerfect();

        armyKindIcon.spriteName = armyIconNames[index];
    }

    private void SetDescribe(int index)
    {
        mCurrName.text = string.Empty;
        mCurrAbout1.text = string.Empty;
		mCurrAbout2.text = string.Empty;
        mCurrAbout3.text = string.Empty;

        mDeltaTime = 0;
        mStringIndex = 0;
        // Restarting at Name with empty labels retypes everything for the new choice, even if the
        // previous animation was midway.
        mState = ShowState.Name;

        TweenAlpha alpha = armyKindIcon.GetComponent<TweenAlpha>();
        if (alpha == null)
        {
            // A missing TweenAlpha only skips the fade; the text animation was already reset
            // above.
            Debug.LogError("NULL");
            return;
        }

        alpha.enabled = true;

        alpha.from = 0f;
        alpha.to = 1f;
        alpha.duration = FadeTime;
        // Reset rewinds the tween, so the icon fades in from 0 to 1 over FadeTime on each
        // selection.
        alpha.Reset();
    }
}
