using UnityEngine;

/// <summary>
/// A texture in TextureLoader's buffer: its size in MB and how many objects show it.
/// </summary>
public struct StTxtLoaded
{
    public StTxtRequest request;
    public int id;
    public string path;
    public Texture txt;
    public float txtSize;
    public int releaseCount;
}
