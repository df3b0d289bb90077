/*
 * Holds playback settings. Awake marks the player as ended, and Start turns CanSkip on for Android
 * whatever the inspector set.
 */
using UnityEngine;

/// <summary>
/// 动画播放器
/// </summary>
public class MoviePlayer : MonoBehaviour
{
    public string MoveName = string.Empty;
    public bool CanSkip = false;
    public GameObject Target;
    public string FunctionName;

    bool mIsEnd = false;

    void Awake()
    {
        mIsEnd = true;
    }

    void Start()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            CanSkip = true;
        }
    }

    void Update()
    {
        if (mIsEnd) return;
    }

    public void Play(string moveName, string functionName)
    {
    }

    void OnApplicationPause(bool pause)
    {
    }
}
