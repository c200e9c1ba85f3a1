/*
 * Base gift asset: subclasses supply an icon, amount text and reward application.
 */
using UnityEngine;

public abstract class Giftable : ScriptableObject {
    public abstract Sprite Thumbnail();
    public abstract string Total();
    public abstract void Apply();
}
