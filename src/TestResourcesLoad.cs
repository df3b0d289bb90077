/*
 * Starts a coroutine that logs an error message once per frame for the object's lifetime. Clear
 * unloads unused assets and runs the garbage collector.
 */
using UnityEngine;
using System.Collections;

public class TestResourcesLoad : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        StartCoroutine(test());

    }

    private IEnumerator test()
    {
        while (true)
        {
            Debug.LogError("load");
            yield return null;
        }
    }
    void Clear()
    {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}
