using UnityEngine;

/// <summary>
/// What a texture load hands its callback: the object it was for and the loaded texture.
/// </summary>
public struct StTxtResponse
{
    public GameObject gameObject;
    public StTxtLoaded data;
}
