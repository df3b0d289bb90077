/*
 * Walks a sprite along listPath and plays direction-matched frames for each leg. Init groups the
 * view atlas's frames by direction, then places the sprite on the first point and starts a chain
 * of TweenPosition legs. Each leg's onFinished calls moveNext again. moveNext uses the leg's angle
 * to pick a frame group and mirrors the view for leftward legs. getLastIndex and setNextIndex step
 * _index according to moveType. If listPath changes length between legs, the chain restarts
 * through Init.
 */
using UnityEngine;
using System.Collections.Generic;

public class FrameAnimUIModel : BaseUIModel
{
    /// <summary>
    /// Revert walks forward to the last point and then back. Recycle and Reset both loop, but
    /// Recycle tweens from the last point back to the first, while Reset calls Init to jump to the
    /// first point.
    /// </summary>
    public enum MoveType
    {
        Revert = 0,
        Reset = 1,
        Recycle = 2,
    }
    public MoveType moveType = MoveType.Revert;
    /// <summary>
    /// Units per second of tween time; for example, a leg of length 50 at 25 takes 2 seconds.
    /// </summary>
    public float moveSpeed = 25.0f;
    public List<Vector2> listPath;
    public string preFix;

    /// <summary>
    /// Frame lists indexed by sector counterclockwise from +x: 0 is right, 2 is top, 4 reuses right
    /// and 6 is bottom. Left-side sectors reuse the right-side lists because the view is mirrored
    /// for those legs.
    /// </summary>
    private List<List<string>> _animImgs = new List<List<string>>();
    /// <summary>
    /// Path length at the last Init; moveNext compares it with the current count to detect a
    /// changed path.
    /// </summary>
    private int _lastListCount = 0;
    /// <summary>
    /// Index of the point the next tween heads to.
    /// </summary>
    private int _index = 0;
    /// <summary>
    /// True while a Revert walk is heading back toward index 0.
    /// </summary>
    private bool _hasRevert = false;

    #region get View and Model
    private FrameAnimUIView View
    {
        get
        {
            return (FrameAnimUIView)GetView();
        }
    }
    #endregion


    public void Init()
    {
        setupImgs();
        _lastListCount = listPath.Count;
        if (listPath.Count <= 1)
        {
            // With one point or none, nothing moves: the view only cycles group 0. If that group
            // is empty, the view ignores it.
            View.imgs = _animImgs[0];
            return;
        }
        _hasRevert = false;
        _index = 0;
        // The sprite is put on point 0, then _index advances to 1, so the first tween runs from
        // point 0 to point 1 in every moveType.
        View.pos = listPath[_index];
        setNextIndex();
        // Null starts the chain by hand. Later calls come from the tween's onFinished.
        moveNext(null);
    }


    private void setupImgs()
    {
        List<string> first = null;
        List<string> upList = new List<string>();
        List<string> upRightList = new List<string>();
        List<string> rightList = new List<string>();
        List<string> DownRightList = new List<string>();
        List<string> DownList = new List<string>();
        UIAtlas atlas = View.spAnim.atlas;
        List<UIAtlas.Sprite> spList = atlas.spriteList;
        for (int i = 0; i < spList.Count; i++)
        {
            UIAtlas.Sprite sp = spList[i];
            string spName = sp.name;
            // Only names with three underscore-separated parts whose first part equals preFix
            // count, such as prefix_right_01. The second part picks the direction list.
            string[] spNames = spName.Split('_');
            if (spNames.Length == 3)
            {
                string x = spNames[0];
                if (x == preFix)
                {
                    string y = spNames[1];
                    if (y == "top")
                    {
                        upList.Add(spName);
                    }
                    if (y == "topright")
                    {
                        upRightList.Add(spName);
                    }
                    if (y == "right")
                    {
                        rightList.Add(spName);
                    }
                    if (y == "rightbottom")
                    {
                        DownRightList.Add(spName);
                    }
                    if (y == "bottom")
                    {
                        DownList.Add(spName);
                    }
                }
            }
        }
        _animImgs.Clear();
        _animImgs.Add(rightList);
        _animImgs.Add(upRightList);
        _animImgs.Add(upList);
        _animImgs.Add(upRightList);
        _animImgs.Add(rightList);
        _animImgs.Add(DownRightList);
        _animImgs.Add(DownList);
        _animImgs.Add(DownRightList);
        // first ends as the first non-empty list, or the last list if all are empty. Empty
        // directions are then filled with it, so every sector has frames whenever any direction
        // has them.
        for (int i = 0; i < _animImgs.Count; i++)
        {
            List<string> li = _animImgs[i];
            first = li;
            if (li.Count > 0)
            {
                break;
            }
        }
        for (int i = 0; i < _animImgs.Count; i++)
        {
            List<string> li = _animImgs[i];
            if (li.Count == 0)
            {
                _animImgs[i] = first;
            }
        }


        // Name order becomes play order, so frame suffixes must sort correctly as strings; for
        // example, 01..10 works but 1..10 puts 10 before 2.
        for (int i = 0; i < _animImgs.Count; i++)
        {
            List<string> li = _animImgs[i];
            li.Sort();
        }
    }

    private void moveNext(UITweener tween)
    {
        // A path whose length changed since Init is restarted from point 0 instead of being
        // indexed with stale state.
        if (_lastListCount != listPath.Count)
        {
            Init();
            return;
        }
        if (_index < listPath.Count)
        {
            // A negative result means Reset has already restarted through Init, so this call
            // stops.
            int lastIndex = getLastIndex();
            if (lastIndex < 0)
            {
                return;
            }

            // dir runs from the previous point to the target. Vector2.Angle only returns 0..180,
            // so downward legs are mapped to 180..360. Example: dir (0,-5) gives 90, then 270,
            // which is sector 6, the bottom frames.
            Vector2 dir = listPath[_index] - listPath[lastIndex];
            float angle = Vector2.Angle(dir, new Vector2(1, 0));
            if (dir.y < 0)
            {
                angle = 360 - angle;
            }
            float per = 360.0f / _animImgs.Count;
            // With 8 sectors, per is 45. For example, angle 100 gives Round(100/45)=2, the top
            // frames. An angle over 337.5 rounds to 8, which wraps around to 0, the right frames.
            int animIndex = (int)Mathf.Round(angle / per) % _animImgs.Count;
            // Legs with x of 0 or less, including straight up or down, get the mirrored rotation.
            View.revert = (dir.x > 0) ? false : true;
            View.imgs = _animImgs[animIndex];

            float dist = (float)dir.magnitude;
            float time = dist / moveSpeed;

            TweenPosition tp = TweenPosition.Begin(gameObject, time, listPath[_index]);
            // Chaining through onFinished makes the legs run one after another.
            tp.onFinished = moveNext;


            // _index moves on now, so the next moveNext call sees the following leg.
            setNextIndex();
        }
    }

    private int getLastIndex()
    {
        int lastIndex = 0;
        if (moveType == MoveType.Recycle)
        {
            // Previous point with wraparound; with 4 points, index 0 gives (0+3)%4 = 3, the last
            // point.
            lastIndex = (_index + listPath.Count - 1) % listPath.Count;
        }
        else if (moveType == MoveType.Reset)
        {
            if (_index == 0)
            {
                // Reaching index 0 again restarts from point 0 instead of tweening back to it.
                Init();
                return -1;
            }
            lastIndex = (_index + listPath.Count - 1) % listPath.Count;
        }
        else if (moveType == MoveType.Revert)
        {
            // Revert: the previous point is one ahead while walking back and one behind while
            // walking forward.
            if (_hasRevert)
            {
                lastIndex = _index + 1;
            }
            else
            {
                lastIndex = _index - 1;
            }
        }

        return lastIndex;
    }
    private void setNextIndex()
    {
        if (moveType == MoveType.Recycle || moveType == MoveType.Reset)
        {
            _index = (_index + 1) % listPath.Count;
        }
        else if (moveType == MoveType.Revert)
        {
            if (_hasRevert)
            {
                // The walk turns at both ends. With 3 points, the targets run 1, 2, 1, 0, 1, and
                // so on.
                if (_index == 0)
                {
                    _hasRevert = false;
                    _index++;
                }
                else
                {
                    _index--;
                }
            }
            else
            {
                if (_index == listPath.Count - 1)
                {
                    _hasRevert = true;
                    _index--;
                }
                else
                {
                    _index++;
                }
            }
        }
    }
}
