/*
 * Pairs an inviteTotal count with a currency reward, both set in the editor.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Custom/Invite Gift")]
public class InviteGift : ScriptableObject {
    public int inviteTotal;
    public GameCurrency reward;
}
