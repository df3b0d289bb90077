using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses copies of often made prefabs (arrows, effects, damage numbers): a destroyed copy is only
/// hidden and handed out again by the next CreatePooled of the same prefab.
/// </summary>
public class ObjectPoolManager : MonoBehaviour
{
    static ObjectPoolManager _inst;
    static Dictionary<GameObject, Stack<GameObject>> _free = new Dictionary<GameObject, Stack<GameObject>>();
    static Dictionary<GameObject, GameObject> _prefabOf = new Dictionary<GameObject, GameObject>();

    static ObjectPoolManager Inst
    {
        get
        {
            if (_inst == null)
            {
                GameObject go = new GameObject("ObjectPoolManager");
                DontDestroyOnLoad(go);
                _inst = go.AddComponent<ObjectPoolManager>();
            }
            return _inst;
        }
    }

    public static GameObject CreatePooled(GameObject prefab)
    {
        return CreatePooled(prefab, prefab.transform.position, prefab.transform.rotation);
    }

    public static GameObject CreatePooled(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        Stack<GameObject> free;
        if (!_free.TryGetValue(prefab, out free))
        {
            free = new Stack<GameObject>();
            _free[prefab] = free;
        }
        GameObject go = null;
        // Copies destroyed outright while in the pool are skipped.
        while (go == null && free.Count > 0)
        {
            go = free.Pop();
        }
        if (go == null)
        {
            go = (GameObject)Instantiate(prefab, position, rotation);
            _prefabOf[go] = prefab;
        }
        else
        {
            go.transform.position = position;
            go.transform.rotation = rotation;
            go.SetActive(true);
        }
        return go;
    }

    /// <summary>
    /// Hides the copy and puts it back in its pool, after delay seconds; an object that did not
    /// come from a pool is destroyed.
    /// </summary>
    public static void DestroyPooled(GameObject go, float delay = 0f)
    {
        if (go == null)
        {
            return;
        }
        if (delay > 0f)
        {
            Inst.StartCoroutine(DestroyLater(go, delay));
            return;
        }
        GameObject prefab;
        if (!_prefabOf.TryGetValue(go, out prefab))
        {
            Destroy(go);
            return;
        }
        if (!go.activeSelf)
        {
            return;
        }
        go.SetActive(false);
        _free[prefab].Push(go);
    }

    static IEnumerator DestroyLater(GameObject go, float delay)
    {
        yield return new WaitForSeconds(delay);
        DestroyPooled(go);
    }

    /// <summary>
    /// Destroys the copy for good, leaving its pool.
    /// </summary>
    public static void DestoryPooledCompletely(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        _prefabOf.Remove(go);
        Destroy(go);
    }

    /// <summary>
    /// Destroys every pooled copy, in use or not, and empties the pools.
    /// </summary>
    public static void DestroyAll()
    {
        foreach (GameObject go in _prefabOf.Keys)
        {
            if (go != null)
            {
                Destroy(go);
            }
        }
        _prefabOf.Clear();
        _free.Clear();
    }
}
