using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A texture waiting to be loaded, with every object and callback that wants it.
/// </summary>
public struct StTxtRequest
{
    public string path;
    public List<GameObject> gameObjects;
    public List<TextureLoader.OnLoadFinished> cbs;
    public bool isPermanent;
    public string tag;
}
