/*
 * Shakes this object's position once at start, lasting two seconds.
 */
using DG.Tweening;
using UnityEngine;

public class TestSH : MonoBehaviour
{
    void Start ()
    {
        transform.DOShakePosition(2, 3, 20);
	}
	
	void Update ()
    {
	
	}
}
