/*
 * Static helpers for locating GameObjects: by child path under a parent, by direct child name or
 * name prefix, by Unity tag plus name, and by a recursive name search. The tag lookups use the
 * names of the private Tag enum as tag strings, so tags with those names must be defined in the
 * project.
 */
using UnityEngine;
using System;

/************************************************
 *
 *获取游戏物体类
 * **********************************************/


public class ObjectManage {

	/// <summary>
	/// 判断对象是否存在
	/// </summary>
	/// <param name="goObject">判断有无对象的父类</param>
	/// <param name="path">判断的路径</param>
	public static bool ExistObject(GameObject goObject, String path)
	{
		Transform trans = goObject.transform.FindChild(path);
		if(trans != null)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	enum Tag
	{
		BaseObject,//基础的tag
        MarkObject,
	}
	//获取子对象
	public static GameObject GetBaseObject(string objectName)
	{
		return getGameObecjtByTag(Tag.BaseObject, objectName);
	}
    public static GameObject GetMarkObject(string objectName)
    {
        return getGameObecjtByTag(Tag.MarkObject, objectName);
    }
	/// <summary>
	/// 获取子物体
	/// </summary>
	/// <param name="objectName">需要获取的子物体的名字</param>
	/// <param name="gameObject">父类</param>
    public static GameObject GetChildObject(GameObject gameObject, String objectName)
	{
		GameObject go = null;
		// Scans direct children only and keeps overwriting the match, so with duplicate names the
		// last child wins. Returns null when none match.
		int childCount = gameObject.transform.GetChildCount();//遍历子物体的数量，然后获取名字
		for (int i = 0; i < childCount; i++)
		{
			Transform tran = gameObject.transform.GetChild(i);
			if (tran.name == objectName)
			{
				go = tran.gameObject;
			}
		}
		return go;
	}

    public static GameObject GetChildObjectQuick(GameObject gameObject, String objectName)
    {
        if (gameObject == null)
        {
            return null;
        }

        // Unlike GetChildObject, this accepts a null parent and uses Transform path lookup, so
        // objectName may be a slash-separated path below the parent.
        Transform childTran = gameObject.transform.FindChild(objectName);
        if(childTran == null)
        {
            return null;
        }

        return childTran.gameObject;
    }

	/// <summary>
	/// 获取开头部分字符一致的子物体
	/// </summary>
	/// <param name="gameObject">父对象</param>
	/// <param name="objectName">开头部分字符</param>
	/// <returns>找到的子对象【如果找到多个，只返回最后一个】</returns>
	public static GameObject GetChildObjectByNameStartWith(GameObject gameObject, String objectName)
	{
		GameObject go = null;
		int childCount = gameObject.transform.GetChildCount();//遍历子物体的数量，然后获取名字
		for (int i = 0; i < childCount; i++)
		{
			Transform tran = gameObject.transform.GetChild(i);
			if (tran.name.StartsWith(objectName))
			{
				go = tran.gameObject;
			}
		}
		return go;
	}
	/// <param name="objectName">需要获取的子物体的名字</param>
	private static GameObject getGameObecjtByTag(Tag tag,string objectName)
	{
		GameObject go = null;
		// FindGameObjectsWithTag returns only active objects with the tag. Among those, the last
		// one with a matching name is kept, and null is returned when none match.
		GameObject[] gos = GameObject.FindGameObjectsWithTag(tag.ToString());
		for (int i = 0; i < gos.Length; i++)
		{
			if(gos[i].name == objectName)
			{
				go = gos[i];
			}
		}
		return go;
	}
    /// <summary>   
    /// 深度递归查找 
    /// </summary>   
    public static void FindChildByDigui(Transform root, string target, ref Transform transTarget)
    {
        // Depth-first: each child is compared, then its subtree is searched. A return only leaves
        // the current level, so the caller's loop continues and a later match can overwrite
        // transTarget. If nothing matches, transTarget stays unchanged.
        for (int i = 0; i < root.childCount; i++)
        {
            Transform tf = root.GetChild(i);
            if (tf.name == target)
            {
                transTarget = tf;
                return;
            }
            else
            {
                FindChildByDigui(tf, target, ref transTarget);
            }
        }
    }
}
