/*
 * Hosts the mystery shop tabs. It builds the main, YunYou or NanHua content under contentAnchor,
 * clears the old content on each switch and marks the chosen tab. The main shop reports through
 * SetVipFrame which side shops are open; that call shows or hides their buttons and, the first
 * time one is open, starts the once-per-second SetRefreshTime loop. The loop counts down the close
 * times the main shop writes here and refreshes the main shop when one runs out.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class MysteryCtrl : MonoBehaviour {

    public GameObject contentAnchor;
    public UITexture people;
    public UICheckbox[] options;
    public GameObject btnNanHua;
    public GameObject btnYunYou;
    public GameObject btnMystery; 
    public GameObject[] btnchecks;
    public GameObject table1;
    public GameObject table2;
    public GameObject bg;
    public UILabel nanhua;
    public UILabel yunyou;
    public int yunYouCloseTime;
    public int nanHuaCloseTime;
    public int _is_open_yyhl;
    public int _is_open_nhlx;
    MysteryShopCtrl _msCtrl;

    /// <summary>
    /// This field is static, so the chosen tab outlives this object. OnDestroy sets it back to
    /// None, and InitUI treats None like MysteryShop.
    /// </summary>
    public static MysteryCheck currentType = MysteryCheck.None;

    /// <summary>
    /// The first OnClickMysteryShop call only sets the tab mark and returns without building
    /// content.
    /// </summary>
    bool _isFirst = true;
    /// <summary>
    /// Lets SetVipFrame start the countdown loop only once per instance.
    /// </summary>
    bool _isFirstSetVip = true;

	// Use this for initialization
	void Start () {
        TextureLoader.BeginLoad(people.gameObject, "Persons/shop_person_1.png", rst =>
        {
            if (rst.gameObject != null)
            {
                //删除动画
                TweenAlpha.Begin(rst.gameObject, 0.0f, 0.0f);
                //添加动画
                TweenAlpha.Begin(rst.gameObject, 0.4f, 1.0f);
            }
        });
        InitUI();
	}

    void Update()
    {
    }

    void InitUI()
    {
        // Only None and MysteryShop build content here; the other cases only check their option.
        switch (currentType)
        {
            case MysteryCheck.None:
            case MysteryCheck.MysteryShop:
                    MysteryShopCtrl.ShowMysteryShop(contentAnchor,this);
                    options[0].isChecked = true;
                break;
            case MysteryCheck.YunYouShop:
                    options[1].isChecked = true;
                break;
            case MysteryCheck.NanHuaShop:
                    options[2].isChecked = true;
                break;
        }
    }
    /// <summary>
    /// 显示神秘商店
    /// </summary>
    void OnClickMysteryShop(bool isActive)
    {
        if (_isFirst)
        {
            SetCheckMark(0);
            _isFirst = false;
            return;
        }
        if (isActive)
        {
            DestroyOldContent();
            SetCheckMark(0);
            MysteryShopCtrl.ShowMysteryShop(contentAnchor,this);
        }
    }
    /// <summary>
    /// 显示神秘云游商店
    /// </summary>
    void OnClickMysteryYunYouShop(bool isActive)
    {
        if (isActive)
        {
            DestroyOldContent();
            SetCheckMark(1);
            MysterYunYouCtrl.ShowMysteryShop(contentAnchor,this);
        }
    }

    /// <summary>
    /// 显示神秘南华商店
    /// </summary>
    void OnClickMysteryNanHuaShop(bool isActive)
    {
        if (isActive)
        {
            DestroyOldContent();
            SetCheckMark(2);
            MysteryNanHuaCtrl.ShowMysteryShop(contentAnchor,this);
        }
    }

    /// <summary>
    /// Shows only the mark at index w; a w outside btnchecks hides every mark.
    /// </summary>
    void SetCheckMark(int w)
    {
        for (int i = 0; i < btnchecks.Length; i++)
        {
            if (i == w)
            {
                btnchecks[i].SetActive(true);
            }
            else
            {
                btnchecks[i].SetActive(false);
            }
        }
    }

    public void SetVipFrame(int nh, int yy,MysteryShopCtrl msCtrl) 
    {
        _msCtrl = msCtrl;

        _is_open_yyhl = yy;
        _is_open_nhlx = nh;

        if (yy == 0) 
        {
            btnYunYou.SetActive(false);
        }
        else 
        {
            btnYunYou.SetActive(true);
        }
        if (nh == 0)
        {
            btnNanHua.SetActive(false);
        }
        else 
        {
            btnNanHua.SetActive(true);
        }
        // When both side shops are closed, the main button and background are hidden and the
        // tables are set back to fixed layout values.
        if (nh != 0 || yy != 0)
        {
            btnMystery.SetActive(true);
            bg.SetActive(true);
        }
        else 
        {
            btnMystery.SetActive(false);
            bg.SetActive(false);
            ReSetMysteryFrame();
        }
        // Only the value 1 starts the loop, although any non-zero value still shows a button.
        if (nh == 1 || yy == 1)
        {
            if (_isFirstSetVip)
            {
                StopCoroutine("SetRefreshTime");
                StartCoroutine("SetRefreshTime");
                _isFirstSetVip = false;
            }
        }
    }

    void ReSetMysteryFrame() 
    {
        Transform tr1 = table1.transform;
        tr1.localPosition = Vector3.zero;
        tr1.localScale = new Vector3(600f,52f,1f);
        Transform tr2 = table2.transform;
        tr2.localPosition = new Vector3(0f,-233f,0f);
        tr2.localScale = new Vector3(600f, 52f, 1f);
    }

    /// <summary>
    /// Performs one countdown step, lowering each open side shop's counter until it reaches -1, as
    /// SetRefreshTime does after each wait.
    /// </summary>
    void CheckRefresh(System.Object obj)
    {
        if (yunYouCloseTime >= 0)
        {
            if (_is_open_yyhl == 1) 
            {
                yunYouCloseTime--;
            }
        }

        if (nanHuaCloseTime >= 0)
        {
            if (_is_open_nhlx == 1)
            {
                nanHuaCloseTime--;
            }
        }
    }

    void DestroyOldContent()
    {
        Common.ClearAllOldContents(contentAnchor.transform, false);
    }
    void OnDestroy() 
    {
        currentType = MysteryCheck.None;
    }

    IEnumerator SetRefreshTime()
    {
        while (true) 
        {
            if (_is_open_yyhl == 1)
            {
                if (yunYouCloseTime >= 0)
                {
                    // The counters drop by one per one-second wait and are shown through
                    // TimeSystem.ConvertToTime.
                    yunyou.text = TimeSystem.ConvertToTime(yunYouCloseTime).ToString();
                }
                else
                {
                    // A counter below 0 stays at -1 because the decrement below stops there. This
                    // branch therefore runs every second until a main-shop refresh recomputes the
                    // close times. If the main tab is not checked, it is checked instead of
                    // sending a request.
                    if (options[0].isChecked)
                    {
                        _msCtrl.SetRefreshMyStery(1, 0, null);
                    }
                    else
                    {
                        options[0].isChecked = true;
                    }
                }
            }
            if (_is_open_nhlx == 1)
            {
                if (nanHuaCloseTime >= 0)
                {
                    nanhua.text = TimeSystem.ConvertToTime(nanHuaCloseTime).ToString();
                }
                else
                {
                    if (options[0].isChecked)
                    {
                        _msCtrl.SetRefreshMyStery(1, 0, null);
                    }
                    else
                    {
                        options[0].isChecked = true;
                    }
                }
            }
            // The decrement comes after the wait, so a value of 0 is shown for one second before
            // the next pass sees -1.
            yield return new WaitForSeconds(1);
            if (yunYouCloseTime >= 0)
            {
                if (_is_open_yyhl == 1) 
                {
                    yunYouCloseTime--;
                }
            }

            if (nanHuaCloseTime >= 0)
            {
                if (_is_open_nhlx == 1) 
                {
                    nanHuaCloseTime--;
                }
            }
        }
    }
}
