/*
 * Sends the player to the shop tab set in the inspector when clicked.
 */
using UnityEngine;

public class BtnGotoShop : MonoBehaviour
{
	public Init.ShopTag shopTag;
	
	void OnClick()
	{
		Init.GotoShopWithTag(shopTag);
	}
}
