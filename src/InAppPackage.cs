/*
 * Asset holding one in-app package's thumbnail, value, price text and product id, created from the
 * asset menu.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Custom/In App Package")]
public class InAppPackage : ScriptableObject {
	public Sprite thumbnail;
	public int value;
	public string price;
	public string productId;
}
