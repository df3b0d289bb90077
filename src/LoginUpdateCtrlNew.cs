/*
 * Updates config JSON files from the current remote server, one file at a time. BeginUpdate reads
 * update_control.json and flattens its nested filename-to-MD5 maps into a queue. UpdateFileAsync
 * downloads a file only when the local copy is missing or its MD5 differs, and JudgeUpdateNext
 * advances the queue. After the last file it downloads version.json and raises onProcessFinished.
 * Progress goes out through the static onProcessChanged. Network errors offer a retry of
 * BeginUpdate, while exceptions lead to a fatal box that only reopens itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EDJson;
using UnityEngine;
using System.IO;

public class LoginUpdateCtrlNew : MonoBehaviour
{
    public delegate void OnProcessChanged(float v, string log);

    public delegate void OnProcessFinished();

    private int _countFiles;
    private int _curCount;
    /// <summary>
    /// Static and shared by every instance; subscribers must remove their handlers themselves.
    /// </summary>
    public static OnProcessChanged onProcessChanged;
    public static OnProcessFinished onProcessFinished;


    private float _totalUpdatSize;

    /// <summary>
    /// Holds boxed KeyValuePair&lt;string, object&gt; entries of file name and MD5; UpdateFileAsync
    /// casts them back.
    /// </summary>
    private ArrayList _filesNeedToUpdate = new ArrayList();



    void Start()
    {
    }

    void ShowNetErrorBox(bool isFatalError, int code, string errmsg = "")
    {
        if (isFatalError)
        {
            string netShutString = Strings.NetShutFatal + "\ncode:" + code + "\n" + errmsg;
            AlertManager.ShowModalWithOnlyOk(netShutString, delegate()
            {
                ShowNetErrorBox(true, code);
            }, 1, string.Empty, string.Empty, null, true);
        }
        else
        {
            //非严重错误，出现时找总是提示不改。浪费大家时间，现在就直接刷新吧。反复出错，无非换资源服，或者检查网站站点机器是否出现问题。
            string netShutString = Strings.NetShut + "\ncode:" + code;
            AlertManager.ShowModalWithOnlyOk(netShutString, delegate()
            {
                BeginUpdate();
            }, 1, string.Empty, string.Empty, null, true);
        }
    }

    public void BeginUpdate()
    {
        // Resets all counters and the queue so a retry after a network error starts the update
        // over from the first file.
        _curCount = 0;
        _filesNeedToUpdate.Clear();
        _totalUpdatSize = 0;

        string url = RollRemoteManager.inst.getCurrentRemoteFullPath("/jsons/update_control.json");
        Downloader.inst.wwwGet(url, true, delegate(string url2, string text, int size)
        {
            Debug.Log("BeginUpdate Log: the remote update_config.json is " + text);
            Dictionary<string, object> dicFiles = Json.Deserialize(text) as Dictionary<string, object>;
            // Top-level values that are not dictionaries are skipped, so only their nested entries
            // are queued.
            foreach (KeyValuePair<string, object> kv in dicFiles)
            {
                Dictionary<string, object> dicTemp = kv.Value as Dictionary<string, object>;
                if (dicTemp == null)
                {
                    //兼容旧的配置文件格式
                    continue;
                }
                else
                {
                    foreach (KeyValuePair<string, object> kvInter in dicTemp)
                    {
                        _filesNeedToUpdate.Add(kvInter);
                    }
                }
            }

            _countFiles = _filesNeedToUpdate.Count;

            if (_countFiles > 0)
            {
                UpdateFileAsync();
            }
            else
            {
                // Nothing listed: go straight on to version.json.
                _curCount = -1;
                // Set to -1 so that the increment in JudgeUpdateNext gives 0, and 0 < 0 fails,
                // which leads straight to the version.json download.
                JudgeUpdateNext();
            }
        }, delegate(string url0, string err)
        {
            ShowNetErrorBox(false, 1001);
        });
    }

    static OnFinishedDownloadText ans;

    void UpdateFileAsync()
    {
        try
        {
            KeyValuePair<string, object> kv = (KeyValuePair<string, object>)_filesNeedToUpdate[_curCount];
            string filename = kv.Key;
            string sMd5 = kv.Value.ToString();

            string sLocalDir = DataModule.JudgeAndCreateDownloadDirectory("/jsons/");
            string jsonPath = sLocalDir + filename;

            // File names come from the remote list. A name that resolves outside the jsons
            // directory, such as "../x", is skipped and counted as done.
            if (!IsInsideDirectory(sLocalDir, jsonPath))
            {
                Debug.LogError("跳过无效的文件名：" + filename);
                SetProcess(filename, (float)1);
                JudgeUpdateNext();
                return;
            }

            bool localFileExist = File.Exists(jsonPath);
            // Compares the decrypted MD5 of the local file with the listed value; a match skips
            // the download.
            if (!localFileExist || DataModule.GetMD5FromFileAndDecrypt(jsonPath) != sMd5)
            {
                string url = RollRemoteManager.inst.getCurrentRemoteFullPath("/jsons/" + filename);
                Downloader.inst.wwwGetAndEncrypt(url, jsonPath, true, delegate(string url0, string text, int size)
                {
                    Debug.Log("下载文件成功：" + _curCount + ":" + kv.Key);
                    _totalUpdatSize += size;
                    SetProcess(filename, (float)1);
                    JudgeUpdateNext();
                }, delegate(string url0, float process)
                {
                    SetProcess(filename, (float)process);
                }, delegate(string url0, string err)
                {
                    ShowNetErrorBox(false, 1002);
                }
                    );
            }
            else
            {
                SetProcess(filename, (float)1);
                JudgeUpdateNext();
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("###### " + ex.Message);
            Debug.LogError("###### " + ex.StackTrace);
            // Code 2001 gets the fatal box, whose OK button only shows the same box again and
            // never retries the update.
            ShowNetErrorBox(true, 2001, ex.Message);
        }
    }

    void JudgeUpdateNext()
    {
        _curCount++;
        if (_curCount < _countFiles)
        {
            UpdateFileAsync();
        }
        else
        {
            //更新完成之后下载version.json文件。
            //本地路径
            string path = DataDef.DownloadDir + "/jsons/version.json";

            //服务器地址
            string url = RollRemoteManager.inst.getCurrentRemoteFullPath("/jsons/version.json");

            Downloader.inst.wwwGetAndEncrypt(url, path, true, delegate(string url2, string text, int size)
            {
                if (onProcessFinished != null)
                {
                    onProcessFinished();
                }
            }, null, delegate(string url3, string err)
            {
                ShowNetErrorBox(false, 1003);
            });
        }
    }

    private static bool IsInsideDirectory(string baseDir, string path)
    {
        // The trailing separator makes a sibling such as ".../jsons2/x" fail the prefix test
        // against ".../jsons".
        string fullBase = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string fullPath = Path.GetFullPath(path);
        return fullPath.StartsWith(fullBase, StringComparison.Ordinal);
    }

    void SetProcess(string filename, float wwwProcess)
    {
        if (onProcessChanged != null)
        {
            // Overall progress is index / count plus this file's share. For example, file index 2
            // of 4 at 0.5 gives 0.5 + 0.25 * 0.5 = 0.625. When no files are listed this is never
            // called, so it never divides by zero.
            float v = (float)_curCount / _countFiles + (float)1 / _countFiles * wwwProcess;
            string sMem = wwwProcess.ToString("#00.0%");
            // "#" becomes the zero-based index and total, and "$" becomes this file's percentage.
            string sLog = Strings.staticLoadingClientDownloadFiles.Replace("#", string.Empty + _curCount + "/" + _countFiles).Replace("$", sMem);
            onProcessChanged(v, sLog);
        }
    }
}
