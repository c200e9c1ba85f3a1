using System;
using UnityEngine;

/// <summary>
/// Inspector hint: an int parameter of an event-bound method is picked from this enum.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class EnumActionAttribute : PropertyAttribute
{
    public Type enumType;

    public EnumActionAttribute(Type type)
    {
        enumType = type;
    }
}
