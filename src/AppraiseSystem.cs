/*
 * Exposes one lazily created shared instance that finds out once whether an appraise link exists
 * for the current platform and channel, and what that link is. JudgeInit sends one request to the
 * center server and caches the answer, so later checks and URL queries are answered from memory.
 * JudgeNeedAppraise and GetAppraiseURL both wait on that step before they answer.
 */
using System.Collections.Generic;
using UnityEngine;
using DownloaderDemo;

public class AppraiseSystem
{
    #region 单例
    private static AppraiseSystem _inst;
    public static AppraiseSystem inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new AppraiseSystem();
            }
            return _inst;
        }
    }
    #endregion

    private bool _needAppraise;
    private bool _isInit;
    private string _url = string.Empty;

    /// <summary>
    /// Runs the lookup only once, but a failure resets _isInit so the next call tries again; calls
    /// made while the request is still pending get their callback at once with the values held so
    /// far.
    /// </summary>
    private void JudgeInit(CallBackVoid cb)
    {
        if (!_isInit)
        {
            _isInit = true;
            var dic = new Dictionary<string, object>();
            dic["func"] = "logon.logic_server_info.get_appraise_urls";
            // The server key is platform and channel joined by a colon.
            dic["key"] = LogonBase.inst.platform + ":" + LogonBase.inst.channelId;
            Downloader.inst.wwwPostCenter(dic, delegate(Dictionary<string, object> dicRst)
            {
                // A null result leaves _url unchanged, so the link stays empty unless an earlier
                // answer set it.
                if (dicRst["rst"] != null)
                {
                    _url = dicRst["rst"].ToString();
                }
                if (!string.IsNullOrEmpty(_url))
                {
                    _needAppraise = true;
                }
                else
                {
                    _needAppraise = false;
                }

                if (cb != null)
                {
                    cb();
                }

            }, delegate(string err)
            {
                // The error path still invokes the callback, so callers always get an answer, with
                // "no appraise" as the value.
                _needAppraise = false;
                _isInit = false;
                if (cb != null)
                {
                    cb();
                }
            });
        }
        else
        {
            if (cb != null)
            {
                cb();
            }
        }
    }

    public void JudgeNeedAppraise(CallBackBool cb)
    {
        JudgeInit(delegate()
        {
            if (cb != null)
            {
                cb(_needAppraise);
            }
        });
    }

    public void GetAppraiseURL(CallBackString cb)
    {
        JudgeInit(delegate()
        {
            if (cb != null)
            {
                cb(_url);
            }
        });
    }

    public void GetAppraiseAwards(CallBackVoid cb)
    {
        // Asks the server for the appraise reward and ignores the result codes and data; the
        // callback only signals that the request came back.
        DataHelper.GetInstance().RequestCommon(CommonReqType.RequestGuidePingjia, false, string.Empty, 
            delegate(ushort m, ushort s, Dictionary<string, object> rst)
        {
            if (cb != null)
            {
                cb();
            }
        });
    }
}
