using System;

/// <summary>
/// Bit flags: the items applied to one game are ORed together for analytics.
/// </summary>
[Flags]
public enum PreItemType
{
    None = 0,
    Damange = 1,
    Health = 2,
    Skill = 4,
    Support = 8
}
