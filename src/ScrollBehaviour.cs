/*
 * Scrolls a material's texture offset over time. The offset keeps accumulating while the renderer
 * is disabled and is applied only while it is enabled.
 */
using UnityEngine;

public class ScrollBehaviour : MonoBehaviour
{
	public int materialIndex = 0;
	public string textureName = "_MainTex";
	public Vector2 uvAnimationRate = new Vector2 (1.0f, 0.0f);
	
	// 材质初始XY轴偏移量
	Vector2 uvOffset = Vector2.zero;
	
	private void LateUpdate()
	{
		uvOffset += (uvAnimationRate * Time.deltaTime);
		if (renderer.enabled)
		{
			renderer.materials[materialIndex].SetTextureOffset(textureName, uvOffset);
		}
	}
}
