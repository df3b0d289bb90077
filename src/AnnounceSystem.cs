/*
 * Keeps a single shared rotation of announcement strings for one scrolling display and hands them
 * out one at a time. Looping text comes from a JSON list and is held as one node with a count of
 * -1. One-time messages go to the front with a count of 1, so they are shown next. GetNextMsg
 * takes the front node and returns its text, then drops the node when its count runs out or moves
 * it to the back, so looping text keeps cycling. Each public instance method locks on the
 * instance, and the singleton is created on the first GetInstance call.
 */
using System.Collections.Generic;

/// <summary>
/// 游戏存在公告系统, 具体展示效果可以参见说明
/// 现在只有一个浮动展示区域，可以顶掉后面添加的公告
/// </summary>
public class AnnounceSystem
{
    /// <summary>
    /// Display order: the front node is the next one returned. A node's times is -1 for looping
    /// text or otherwise the number of showings left.
    /// </summary>
    private LinkedList<MsgNode> _msgLink = new LinkedList<MsgNode>();

    /// <summary>
    /// The last JSON passed to RefreshCircleMsgs. An identical string skips the rebuild, so the
    /// looping node keeps its place in the rotation.
    /// </summary>
    private string _lastCircleJson;

    #region 单例初始化

    private static AnnounceSystem _instance = null;
    private static System.Object _lockSingleton = new System.Object();

    public static AnnounceSystem GetInstance()
    {
        // Double-checked creation: the outer test avoids the lock once the instance exists, and
        // the inner test stops two threads that both saw null from each creating one.
        if (_instance == null)
        {
            lock (_lockSingleton)
            {
                if (_instance == null)
                {
                    _instance = new AnnounceSystem();
                }
            }
        }
        return _instance;
    }

    #endregion

    /// <summary>
    /// 增加最近消息，这个消息会在其它滚动消息的时候优先展示一次
    /// </summary>
    /// <param name="msg"></param>
    public void AddMsgToShowOneTime(string msg)
    {
        lock (this)
        {
            // Inserted at the front with one showing, so the next GetNextMsg returns it and
            // removes it. Example: with only looping node C queued, adding A gives [A, C], and the
            // next calls return A (dropped) and then C.
            AddMsg(msg, 1, true);
        }
    }

    /// <summary>
    /// 如果json发生了变化，那么刷新消息队列中的 循环显示的消息，并且修改最后缓存的Json
    /// </summary>
    /// <param name="jsonMsgs"></param>
    public void RefreshCircleMsgs(string jsonMsgs)
    {
        lock (this)
        {
            if (_lastCircleJson != jsonMsgs)
            {
                _lastCircleJson = jsonMsgs;

                // Clearing before adding leaves only the new looping text. The nested lock calls
                // succeed because the same thread already holds the lock.
                ClearCircleMsgs();
                AddCircleMsgs(jsonMsgs);
            }      
        }  
    }

    /// <summary>
    /// 清除所有循环展示的消息
    /// </summary>
    public void ClearCircleMsgs()
    {
        lock (this)
        {
            // Matches are gathered first and removed afterwards, because removing from _msgLink
            // while enumerating it would throw.
            LinkedList<MsgNode> needRemove = new LinkedList<MsgNode>();
            foreach (MsgNode node in _msgLink)
            {
                if (node.times == -1)
                {
                    needRemove.AddLast(node);
                }
            }
            foreach (MsgNode node in needRemove)
            {
                _msgLink.Remove(node);
            }
        }
    }

    /// <summary>
    /// isFirstOrLast true puts the node at the front to be shown next. False appends it behind
    /// everything already queued.
    /// </summary>
    private void AddMsg(string msg, int times, bool isFirstOrLast)
    {
        MsgNode node = new MsgNode(msg, times);
        if (isFirstOrLast)
        {
            _msgLink.AddFirst(node);
        }
        else
        {
            _msgLink.AddLast(node);
        }
    }

    private void AddCircleMsgs(string jsonMsgs)
    {
        // The JSON is expected to be an array, and each element's ToString becomes one segment of
        // the looping text.
        List<object> lsJsonMsgs = MiniJSON.Json.Deserialize(jsonMsgs) as List<object>;

        string concat = string.Empty;
        for (int i = 0; i < lsJsonMsgs.Count; i++)
        {
            concat += lsJsonMsgs[i].ToString();
            if (i != lsJsonMsgs.Count - 1)
            {
                concat += "             ";
            }
        }
        // Example: elements a and b give "a", a run of spaces, "b". That whole run is repeated
        // three times with the same spacing between copies and stored as one looping node.
        concat = concat + "             " + concat + "             " + concat;//增加连续空，怕最后无缝链接出问题。
        AddMsg(concat, -1, false);
    }

    public bool HasMoreMsgs()
    {
        lock (this)
        {
            if (_msgLink.Count == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }

    public string GetNextMsg()
    {
        lock (this)
        {
            string msg = null;
            if (_msgLink.Count > 0)
            {
                MsgNode node = _msgLink.First.Value;
                int times = node.times;
                // Counted message: the count drops by one per showing. At zero the node is
                // removed; otherwise it goes to the back for a later turn.
                if (times != -1)
                {
                    msg = node.msg;
                    node.times--;
                    if (node.times == 0)
                    {
                        _msgLink.RemoveFirst();
                    }
                    else
                    {
                        _msgLink.AddLast(node);
                        _msgLink.RemoveFirst();
                    }
                    return msg;
                }
                else
                {
                    // Looping message (-1): it is never removed here, only rotated to the back, so
                    // it stays in the cycle until ClearCircleMsgs removes it.
                    msg = node.msg;
                    _msgLink.AddLast(node);
                    _msgLink.RemoveFirst();
                    return msg;
                }
            }
            else
            {
                // An empty queue returns null. Callers can check HasMoreMsgs first.
                return msg;
            }
        }
    }

    class MsgNode
    {
        public string msg;
        public int times;
        public MsgNode(string _msg, int _times)
        {
            msg = _msg;
            times = _times;
        }
    }
}
