/*
 * A serializable data class whose only field is a double timestamp.
 */
using UnityEngine;
using System;

[Serializable]
public class NetworkClock
{
   public double timestamp;
}
