/*
 * Static NGUI helpers. SetText, SetSprite and SetActive resolve an optional child path, using
 * GetChildObjectQuick for paths with "/" and GetChildObject for single names. If the child is
 * missing they log an error and fall back to the parent itself. SetBtnState shows one state child
 * under StateList, toggles the collider and can set the Background sprite through SetSprite.
 */
#region

using UnityEngine;

#endregion

public class UIHelper
{
    public enum AwardIco
    {
        coin, // 金币
        exp, // 经验
        soul, // 怨气
        liangcao, // 粮草
        daobi, // 刀币
        coupons, // 点券
        card,
        cardWhite,
        cardGreen,
        cardBlue,
        cardPurple,
        cardOrange
    }

    // 是否血倍改卡
    public static bool isNeedHangUpIngAndHandle()
    {
        // Always false, so battleTerm never stops at this check.
        return false;
    }

    /// <summary>
    ///     断网处理
    /// </summary>
    private void OnNetError()
    {
        // Returns to the Home scene.
        App.Forward(Scenes.Home);
    }

    /// <summary>
    ///     设置文本信息
    /// </summary>
    /// <param name="goParent">对象父级</param>
    /// <param name="path">子级路径[可空]</param>
    /// <param name="text">显示文本</param>
    public static void SetText(GameObject goParent, string path, string text)
    {
        var go = goParent;
        // A null or empty path makes the method act on goParent itself.
        if (!string.IsNullOrEmpty(path))
        {
            GameObject child = null;
            if (path.Contains("/"))
            {
                child = ObjectManage.GetChildObjectQuick(goParent, path);
            }
            else
            {
                child = ObjectManage.GetChildObject(goParent, path);
            }
            // A missing child is logged, and the text is then applied to the parent's own UILabel,
            // if it has one.
            if (child != null)
            {
                go = child;
            }
            else
            {
                Debug.LogError("Can not find child GameObject --> [" + goParent.name + "/" + path + "]");
            }
        }
        var uiLabel = go.GetComponent<UILabel>();
        if (uiLabel == null)
        {
            // A missing label is only logged, and no text changes.
            Debug.LogError("Can not Get Component");
        }
        else
        {
            uiLabel.text = text;
        }
    }

    /// <summary>
    ///     设置纹理
    /// </summary>
    /// <param name="goParent">对象父级</param>
    /// <param name="path">子级路径[可空]</param>
    /// <param name="imgName">纹理名称</param>
    public static void SetSprite(GameObject goParent, string path, string imgName)
    {
        var go = goParent;
        if (!string.IsNullOrEmpty(path))
        {
            GameObject child = null;
            if (path.Contains("/"))
            {
                child = ObjectManage.GetChildObjectQuick(goParent, path);
            }
            else
            {
                child = ObjectManage.GetChildObject(goParent, path);
            }
            if (child != null)
            {
                go = child;
            }
            else
            {
                Debug.LogError("Can not find child GameObject --> [" + goParent.name + "/" + path + "]");
            }
        }
        var sp = go.GetComponent<UISprite>();
        if (sp == null)
        {
            Debug.LogError("Can not Get Component [ UISprite ]");
        }
        else
        {
            sp.spriteName = imgName;
        }
    }

    /// <summary>
    ///     添加子类
    /// </summary>
    /// <param name="parent">父类</param>
    /// <param name="child">子类</param>
    public static void AddChild(GameObject parent, GameObject child)
    {
        // Puts the child at unit scale and zero local position under the new parent; rotation is
        // left as it was.
        var tf = child.transform;
        tf.parent = parent.transform;
        tf.localScale = Vector3.one;
        tf.localPosition = Vector3.zero;
    }

    /// <summary>
    ///     移除UIPanel组件
    /// </summary>
    public static void RemoveUIPanel(GameObject target)
    {
        var panel = target.GetComponent<UIPanel>();
        if (panel != null)
        {
            // Object.Destroy removes the panel at the end of the frame, not at once.
            Object.Destroy(panel);
        }
    }

    /// <summary>
    ///     设置显示状态
    /// </summary>
    /// <param name="goParent">对象父级</param>
    /// <param name="path">子级路径[可空]</param>
    /// <param name="isActive">是否可见</param>
    public static void SetActive(GameObject goParent, string path, bool isActive)
    {
        var target = goParent;
        if (!string.IsNullOrEmpty(path))
        {
            GameObject child = null;
            if (path.Contains("/"))
            {
                child = ObjectManage.GetChildObjectQuick(goParent, path);
            }
            else
            {
                child = ObjectManage.GetChildObject(goParent, path);
            }
            if (child != null)
            {
                target = child;
            }
            else
            {
                Debug.LogError("Can not find child GameObject --> [" + goParent.name + "/" + path + "]");
            }
        }
        // With a missing child this toggles goParent itself, which can hide the whole parent.
        target.SetActive(isActive);
    }

    /// <summary>
    ///     设置按钮状态
    /// </summary>
    /// <param name="stateName">状态名称共三种(normal high disable)</param>
    /// <param name="enableBoxCollider">是否可用</param>
    /// <param name="background">图片信息[可空]</param>
    public static void SetBtnState(GameObject target, string stateName, bool enableBoxCollider, string background)
    {
        var showObj = target.transform.FindChild("StateList/" + stateName);
        var listRoot = target.transform.FindChild("StateList");
        // If either lookup fails, the method logs and returns before any state, collider or sprite
        // change.
        if (showObj == null || listRoot == null)
        {
            Debug.LogError("Can Not Find GameObject [" + target.name + "/StateList/" + stateName + "]");
            return;
        }
        foreach (Transform tChild in listRoot)
        {
            // Every child named stateName is activated and all the others are deactivated.
            if (tChild.name == stateName)
            {
                tChild.gameObject.SetActive(true);
            }
            else
            {
                tChild.gameObject.SetActive(false);
            }
        }
        var boxCollider = target.GetComponent<BoxCollider>();
        if (boxCollider != null)
        {
            // Without a BoxCollider the enable flag is ignored.
            boxCollider.enabled = enableBoxCollider;
        }
        // Only null skips the sprite change; an empty string is still passed to SetSprite.
        if (background != null)
        {
            SetSprite(target, "Background", background);
        }
    }
}
