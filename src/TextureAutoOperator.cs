using UnityEngine;

/// <summary>
/// Put on a texture's object by TextureLoader. With AutoDestroy the loaded texture is given back
/// to the loader's cache when the object is destroyed; with AutoShowAlpha the texture fades in
/// over the duration each time the loader shows it (it activates the object when loaded).
/// </summary>
public class TextureAutoOperator : MonoBehaviour
{
    private string _path;
    private float _durationShowAlpha;

    public static void AutoDestroy(GameObject go, string path)
    {
        Get(go)._path = path;
    }

    public static void AutoShowAlpha(GameObject go, float durationShowAlpha)
    {
        Get(go)._durationShowAlpha = durationShowAlpha;
    }

    private static TextureAutoOperator Get(GameObject go)
    {
        TextureAutoOperator op = go.GetComponent<TextureAutoOperator>();
        if (op == null)
        {
            op = go.AddComponent<TextureAutoOperator>();
        }
        return op;
    }

    void OnEnable()
    {
        if (_durationShowAlpha != 0)
        {
            TweenAlpha.Begin(gameObject, 0f, 0f);
            TweenAlpha.Begin(gameObject, _durationShowAlpha, 1f);
        }
    }

    void OnDestroy()
    {
        if (!string.IsNullOrEmpty(_path))
        {
            TextureLoader loader = TextureLoader.getInstance();
            if (loader != null)
            {
                // Only the last object showing the texture frees it.
                loader.RemoveFromBufferByPath(_path, true);
            }
        }
    }
}
