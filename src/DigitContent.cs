using UnityEngine;

/// <summary>
/// The sprite set a DigitContent draws its characters from.
/// </summary>
public enum TextType
{
    Battle,
}

/// <summary>
/// Draws a short string of digits and signs (damage numbers, countdowns) as one sprite per
/// character, named by the text type and the character, laid out in a row.
/// </summary>
public class DigitContent : MonoBehaviour
{
    public enum PivotType
    {
        Left,
        Center,
        Right,
    }

    public float FontSize = 1f;
    public float DigitSpace = 0f;
    public TextType DigitType = TextType.Battle;
    public PivotType Pivot = PivotType.Left;
    public Color DigitColor = Color.white;

    string _digitString = string.Empty;

    public string DigitString
    {
        get { return _digitString; }
        set
        {
            _digitString = value ?? string.Empty;
            Refresh();
        }
    }

    public void SetText(TextType type, float size, float space, PivotType pivot, Color color, string content)
    {
        DigitType = type;
        FontSize = size;
        DigitSpace = space;
        Pivot = pivot;
        DigitColor = color;
        DigitString = content;
    }

    /// <summary>
    /// Characters are FontSize wide, DigitSpace apart; the pivot says which end of the row (or
    /// its middle) sits on this object.
    /// </summary>
    void Refresh()
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
        float step = FontSize + DigitSpace;
        float width = step * _digitString.Length - DigitSpace;
        float start = Pivot == PivotType.Left ? 0f : Pivot == PivotType.Center ? -width / 2f : -width;
        for (int i = 0; i < _digitString.Length; i++)
        {
            GameObject go = new GameObject(i.ToString());
            go.layer = gameObject.layer;
            Transform t = go.transform;
            t.parent = transform;
            t.localPosition = new Vector3(start + step * i + FontSize / 2f, 0f, 0f);
            t.localRotation = Quaternion.identity;
            t.localScale = new Vector3(FontSize, FontSize, 1f);
            UISprite sprite = go.AddComponent<UISprite>();
            sprite.spriteName = DigitType.ToString().ToLower() + "_" + _digitString[i];
            sprite.color = DigitColor;
        }
    }
}
