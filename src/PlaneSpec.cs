using System;

/// <summary>
/// What the player owns of one plane: its level, whether it is unlocked and whether its skill is.
/// </summary>
[Serializable]
public class PlaneSpec
{
    public enum PlayerPlaneState
    {
        Locked,
        Available
    }

    public int currentLevel;
    public PlayerPlaneState state;
    public bool unlockSkill;
}
