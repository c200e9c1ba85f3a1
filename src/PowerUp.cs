/*
 * Base for pooled pickups. Touching the player, one of its item holes or its shield applies the
 * pickup to the plane, shows its name as floating text and returns it to the pool. Leaving the
 * screen also returns it.
 */
using UnityEngine;
/// <summary>
/// A Renderer is required because Unity calls OnBecameInvisible only on objects that have one.
/// </summary>
[RequireComponent (typeof (Renderer))]
public abstract class PowerUp : PooledObject {
    public string displayName;
    public PooledObject popText;
    public GameObject applyEff;

    public abstract void Apply (GameObject collector);

    void OnBecameInvisible () {
        // Only a pickup that is still active is returned, so one already put away is not returned
        // again.
        if (gameObject.activeInHierarchy)
        {
            ReturnToPool();
        }
    }

    void OnTriggerEnter2D (Collider2D col) {
        if (col.gameObject.CompareTag ("PlayerItemHole")) {
            // Item holes and shields are children of the plane, so their parent is passed as the
            // collector.
            Apply (col.transform.parent.gameObject);
            PopText();
            ReturnToPool();
            return;
        } 
        if (col.gameObject.CompareTag ("Player"))
        {
            Apply (col.gameObject);
            PopText();
            ReturnToPool();
            return;
        }
        if (col.gameObject.CompareTag("Shield"))
        {
            Apply (col.gameObject.transform.parent.gameObject);
            PopText();
            ReturnToPool();
            return;
        }
    }

    private void PopText()
    {
        // The text is skipped when the pickup has no name or no text prefab.
        if (displayName.Length <= 0)
        {
            return;
        }
        if (popText == null)
        {
            return;
        }
        var text = popText.GetPooledInstance<PooledObject>();
        text.transform.position = transform.position;
        // The name is written to the first TextMesh found on the spawned text object or its
        // children.
        text.GetComponentInChildren<TextMesh>().text = displayName;
    }

    
}
