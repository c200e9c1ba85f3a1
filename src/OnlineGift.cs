/*
 * Pairs a milisec time value with a currency reward asset.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Custom/Online Gift")]
public class OnlineGift : ScriptableObject {
    public double milisec;
    public GameCurrency reward;
}
