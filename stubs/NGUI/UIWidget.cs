// Stand-in for NGUI's widgets: UIWidget, UILabel, UISprite, UIFilledSprite, UITexture (no drawing; the state is kept).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    public Color color = Color.white;
    public Pivot pivot = Pivot.Center;
    public int depth;

    public float alpha { get { return color.a; } set { Color c = color; c.a = value; color = c; } }

    // Without pixel data the widget keeps the size it has (its local scale, as in NGUI 2).
    public virtual void MakePixelPerfect()
    {
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), pos.z);
    }
}

public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline }

    public UIFont font;
    public Effect effectStyle = Effect.None;
    [SerializeField] string mText = "";

    public string text { get { return mText; } set { mText = value ?? ""; } }

    // The text as shown: colour tags [rrggbb] and [-] taken out.
    public string processedText { get { return System.Text.RegularExpressions.Regex.Replace(mText, @"\[([0-9a-fA-F]{6}|-)\]", ""); } }

    // Size of the printed text in units of the font size: wide (CJK) characters are one unit, others half.
    public Vector2 relativeSize
    {
        get
        {
            string[] lines = processedText.Split('\n');
            float width = 0f;
            foreach (string line in lines)
            {
                float w = 0f;
                foreach (char ch in line) w += ch > 0x2E7F ? 1f : 0.5f;
                width = Mathf.Max(width, w);
            }
            return new Vector2(width, lines.Length);
        }
    }
}

public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public string spriteName;
}

public class UIFilledSprite : UISprite
{
    [SerializeField] float mFillAmount = 1f;
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
    public Shader shader;
}
