/*
 * A concrete, serializable dictionary from currency type to its sprite.
 */
using UnityEngine;

[System.Serializable]
public class CurrencySprite : SerializableDictionaryBase<GameCurrencyType, Sprite> { }
