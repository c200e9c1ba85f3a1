using System;

/// <summary>
/// Mission of a stage in the stage data: its kind and its target value.
/// </summary>
[Serializable]
public struct StageMission
{
    public StageMissionType type;
    public float value;
}
