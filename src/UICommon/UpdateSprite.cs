/*
 * Puts a texture on a UITexture, switches it to an alpha-clipped unlit shader and makes it
 * pixel-perfect; does nothing if either argument is null.
 */
using UnityEngine;

namespace UICommon
{
    public class UpdateSprite
    {

        public void UpdateTexture(UITexture sprite, Texture2D textrue)
        {
            if (sprite != null && textrue != null)
            {
                sprite.mainTexture = textrue;
                sprite.shader = Shader.Find("Unlit/Transparent Colored (AlphaClip)");
                sprite.MakePixelPerfect();
            }
        }

    }
}
