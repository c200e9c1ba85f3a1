/*
 * Bullet that draws a bolt from its head to the first thing hit along the head's up axis. Each
 * frame, Update raycasts 10 units from the head, and only on a hit does UpdatePosition move this
 * object to the head's x at the hit's y. UpdatePosition then rebuilds the edge collider and tail
 * from head to end and turns the head toward the target airplane. While a collider stays inside,
 * hits repeat at most once per hitDeltaTime after the last HitObject.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class LightningBullet : Bullet {
    public EdgeCollider2D edgeCollider2D;
    public Transform head;
    public Transform tail;

    public string targetTag;
    public Airplane target;
    public float hitDeltaTime = 0.1f;
    public bool present = false;
    public LayerMask castMask = ~4;

    private float lastTime = 0f;


    void Update () {
        RaycastHit2D ray = Physics2D.Raycast (head.position, head.up, 10, castMask);

        Vector3 endPosition = present ? head.up * 3.2f : head.up * 6;

        if (ray.collider != null)
        {
            endPosition = ray.point;
            UpdatePosition(endPosition);
        }
    }

    protected override void HitObject (GameObject obj) {
        base.HitObject (obj);
        lastTime = Time.time;
    }

    void OnTriggerStay2D(Collider2D col)
    {
        var deltaTime = Time.time - lastTime;
        if (deltaTime > hitDeltaTime)
        {
            // The base trigger handler is re-entered, so staying inside the bolt repeats hits.
            OnTriggerEnter2D(col);
        }
    }

    private void UpdatePosition (Vector3 hitPosition) {

        var endWorldPosition =  new Vector3(head.position.x, hitPosition.y, 0);
        transform.position = endWorldPosition;

        List<Vector2> points = new List<Vector2> ();
        // Head and end are converted to local 2D points after the move, so the collider spans from
        // the head down to this object's new position.
        Vector3 relSourcePosition = (Vector2) transform.InverseTransformPoint (head.position);
        Vector3 relEndPositionLocal = (Vector2) transform.InverseTransformPoint (endWorldPosition);
        points.Add (relSourcePosition);
        points.Add (relEndPositionLocal);

        edgeCollider2D.points = points.ToArray ();

        if (tail != null)
        {
            tail.localPosition = relEndPositionLocal;
        }

        // `target` must be assigned before any hit is detected, because it is read here.
        var targetRotation = Quaternion.LookRotation(transform.position - target.transform.position, Vector3.forward);
        // Only the z and w components are kept, leaving a turn about the z axis.
        targetRotation.x = 0;
        targetRotation.y = 0;
        head.rotation = targetRotation;
    }
}
