using UnityEngine;

/// <summary>
/// Popup prefab type held by DataManager.
/// </summary>
public class DailyInAppPopup : MonoBehaviour
{
}
