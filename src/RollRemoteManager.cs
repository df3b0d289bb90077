/*
 * A lazily created singleton that rotates through CDN root URLs. InitRemoteVersionPaths splits the
 * semicolon-separated "rst" entry into the root list; it returns an empty string on success or an
 * error text when "rst" is empty. getNextRemoteVersionPath returns one root's version.json URL
 * after another and advances a shared index, which the other getters read.
 */
using UnityEngine;
using System.Collections.Generic;

public class RollRemoteManager
{

    public static RollRemoteManager inst
    {
        get
        {
            if (_inst == null) _inst = new RollRemoteManager();
            return _inst;
        }
    }

    public string InitRemoteVersionPaths(Dictionary<string,object> dic)
    {
        string result = string.Empty;
        string rst = dic["rst"].ToString();
        if (string.IsNullOrEmpty(rst))
        {
            Debug.LogError("没有获取到CDN，访问地址：" + App.centerURL+"，版本号：" + App.bundleVersion);
            result = "get cdn error!";
        }
        else
        {
            // Split keeps empty entries, so "a;b;" yields three roots, the last one empty.
            string[] roots = rst.Split(new char[] { ';' });
            _pathsRoots = new List<string>();
            _countPathsRoots = roots.Length;
            for (int i = 0; i < roots.Length; i++)
            {
                _pathsRoots.Add(roots[i]);
            }
            result = string.Empty;
        }
        return result;
    }

    public string getNextRemoteVersionPath()
    {
        // Before a successful init the count is 0, so this returns an empty string instead of
        // indexing a null list.
        if (_countPathsRoots == 0) return string.Empty;
        string result = _pathsRoots[_indexRoot] + "/jsons/version.json";
        // The index wraps with a modulo: with three roots and index 2, root 2 is used and the
        // index becomes 0.
        _indexRoot = (_indexRoot + 1 ) % _countPathsRoots;
        return result;
    }

    public string getCurrentRemoteFullPath(string subPath)
    {
        // After getNextRemoteVersionPath, the index already points at the following root, so this
        // path is built from that root rather than the one just returned.
        string result = _pathsRoots[_indexRoot]+subPath;
        return result;
    }

    public int getCurrentIndex()
    {
        return _indexRoot;
    }



    private static RollRemoteManager _inst = null;


    private List<string> _pathsRoots;

    private int _countPathsRoots = 0;
    private int _indexRoot = 0;


}
