/*
 * Holds the background texture for a level environment asset.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Custom/Level Enviroment")]
public class LevelEnviroment : ScriptableObject {
    public Texture background;
}
