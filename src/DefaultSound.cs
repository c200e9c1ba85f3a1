/*
 * A concrete, serializable dictionary from sound type to its default clip.
 */
using UnityEngine;

[System.Serializable]
public class DefaultSound : SerializableDictionaryBase<SoundType, AudioClip> { }
