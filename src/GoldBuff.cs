/*
 * Coin pickup that pays on its first collection and then flies toward the collector until it
 * arrives. Update pulls it closer by lerp with a rising speed, and within a squared distance of
 * 0.3 (about 0.55 units) it clears the target and calls ReturnToPool. ReturnToPool then returns
 * the parent's pooled object and snaps the coin back to the parent.
 */
using UnityEngine;
using DG.Tweening;
public class GoldBuff : PowerUp {

    private GameObject target;
    private float speed = 5f;

    /// <summary>
    /// The coin keeps flying to the collector; ReturnToPool is ignored until it arrives. It pays
    /// once, when first collected.
    /// </summary>
    public override void Apply(GameObject collector) {
        if (target != null) {
            return;
        }
        // Finishes any running DOTween tween on the coin so it does not fight the flight toward
        // the collector.
        transform.DOComplete(false);
        target = collector;
        
        var player = collector.gameObject.GetComponent<Player> ();
        if (player) {
            player.BuffGold(1);
        }
    }

    public override void ReturnToPool()
    {
        if (target == null)
        {
            // The pooled object given back is the parent, not this coin.
            transform.parent.GetComponent<PooledObject>().ReturnToPool();
            transform.position = transform.parent.position;
            return;
        }
    }

    void Update()
    {
        if (target != null)
        {
            var sqrDistance = (transform.position - target.transform.position).sqrMagnitude; 
            if (sqrDistance <= 0.3f)
            {
                // The target is cleared and the speed reset before ReturnToPool, which would
                // otherwise be ignored.
                speed = 5f;
                target = null;
                ReturnToPool();
                return;
            }
            // The lerp factor grows by one per second, so the coin closes in faster the longer it
            // flies.
            speed += Time.deltaTime;
            transform.position = Vector3.Lerp(transform.position, target.transform.position, Time.deltaTime * speed);
        }
    }
    
}
