/*
 * Instantiates the Vedio prefab under the base "Panel" object at z -100 and calls PlayCG. PlayCG
 * records custom event 3 and finishes straight away. That runs the callback and then destroys the
 * object, all inside Show.
 */
#region

using UnityEngine;

#endregion

/// <summary>
///     视频播放类
/// </summary>
public class VedioCtrl : MonoBehaviour
{
    private CallBackVoid _onFinishCG;

    /// <summary>
    ///     开始
    /// </summary>
    public static void Show(CallBackVoid onFinishCG)
    {
        var prefab = Resources.Load("ScenePrefabs/logon/Vedio") as GameObject;
        var go = Instantiate(prefab) as GameObject;
        var tf = go.transform;
        tf.parent = ObjectManage.GetBaseObject("Panel").transform;
        tf.localPosition = new Vector3(0, 0, -100);
        tf.localScale = Vector3.one;
        go.GetComponent<VedioCtrl>().PlayCG(onFinishCG);
    }

    /// <summary>
    ///     播放视频，完成后回调
    /// </summary>
    private void PlayCG(CallBackVoid onFinishCG)
    {
        Common.SetCustEvent(3);
        _onFinishCG = onFinishCG;
        // FinishPlay is called directly, so the callback runs synchronously within Show.
        FinishPlay();
    }

    /// <summary>
    /// 	电影播放完成
    /// </summary>
    private void FinishPlay()
    {
        if (_onFinishCG != null)
        {
            _onFinishCG();
        }
        // Destroy comes after the callback, so the object still exists while the callback runs.
        Destroy(gameObject);
    }

    private void Update()
    {
    }
}
