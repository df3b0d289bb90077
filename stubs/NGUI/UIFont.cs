// Stand-in for NGUI's font and atlas assets (UIFont, UIAtlas): sizes and sprite names, no glyphs or pixels.
using System.Collections.Generic;
using UnityEngine;

public class UIFont : MonoBehaviour
{
    public int size = 24;
}

public class UIAtlas : MonoBehaviour
{
    public class Sprite
    {
        public string name = "Unity Bug";
    }

    public List<Sprite> spriteList = new List<Sprite>();
}
