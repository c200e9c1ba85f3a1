/*
 * Fires this object's BulletSpawner once at start, passing false.
 */
using UnityEngine;
using DG.Tweening;

public class SelfStart : MonoBehaviour
{
    private void Start()
    {

        gameObject.GetComponent<BulletSpawner>().Fire(false);

    }
}
