/*
 * Abstract mission asset; each subclass builds its own display description.
 */
using UnityEngine;

public abstract class Mission : ScriptableObject {
    public abstract string Description();
}
