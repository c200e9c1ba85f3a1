/*
 * A concrete, serializable dictionary from pre-item type to its sprite.
 */
using UnityEngine;

[System.Serializable]
public class PreItemSprite : SerializableDictionaryBase<PreItemType, Sprite> { }
