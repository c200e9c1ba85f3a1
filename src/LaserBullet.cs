/*
 * Beam bullet that stays attached to its spawner's muzzle for a limited time. On enable,
 * ActiveAfter optionally shows a thin warning beam with its collider off for one second, then the
 * full-width damaging beam for `duration` seconds, then returns it to the pool. Each frame, Update
 * follows bulletPosition, raycasts along the beam to stop at the first hit unless passThrough is
 * set, and writes both end points to the line renderer and the edge collider. Repeated hits come
 * through OnTriggerStay2D and are limited by hitDeltaTime.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

public class LaserBullet : Bullet {
    public bool passThrough;
    public float width = 0.5f;
    public Transform bulletPosition;
    public LineRenderer lineRenderer;
    public EdgeCollider2D edgeCollider2D;
    public Transform head;
    public Transform tail;
    public Transform body;

    public float duration = 2f;
    public float hitDeltaTime = 0.1f;
    public bool warn = true;
    public bool present = false;
    public LayerMask castMask = ~4;

    private float lastTime = 0f;
    private bool firing = false;
    private Vector3 hitpoint;

    /// <summary>
    /// Clearing the line removes the drawn beam, and stopping coroutines means the next enable
    /// starts a fresh ActiveAfter.
    /// </summary>
    void OnDisable () {
        lineRenderer.numPositions = 0;
        StopAllCoroutines ();
    }

    /// <summary>
    /// The warn and duration values are read here, so they must be set before the object is
    /// activated.
    /// </summary>
    private void OnEnable () {
        StartCoroutine (ActiveAfter (duration));

        lineRenderer.sortingLayerName = "Bullet";
    }

    IEnumerator ActiveAfter (float sec) {
        if (warn) {
            edgeCollider2D.enabled = false;
            lineRenderer.widthMultiplier = 0.01f;
            yield return new WaitForSeconds (1f);
        }
        edgeCollider2D.enabled = true;
        lineRenderer.widthMultiplier = width;
        firing = true;
        yield return new WaitForSeconds (sec);
        firing = false;
        // Dropping the muzzle stops Update from moving or redrawing the beam once it is put away.
        bulletPosition = null;
        ReturnToPool ();
    }

    void Update () {
        if (bulletPosition == null)
        {
            return;
        }

        transform.position = bulletPosition.position;

        RaycastHit2D ray = Physics2D.Raycast (transform.position, transform.up, 10, castMask);

        // With no hit, the end point is the up vector times 6 (3.2 in present mode) with x
        // replaced by the laser's x, so a beam pointing straight up ends at world height 6 and one
        // pointing down ends at -6.
        Vector3 endPosition = present? transform.up * 3.2f : transform.up * 6;
        endPosition.x = transform.position.x;

        if (!passThrough && ray.collider != null)
        {
            endPosition = ray.point;
        }

        List<Vector2> points = new List<Vector2> ();
        Vector3 relSourcePosition = Vector2.zero;
        // Both ends are in the laser's local space, with the source at the local origin.
        Vector3 relEndPosition = (Vector2) transform.InverseTransformPoint (endPosition);
        points.Add (relSourcePosition);

        points.Add (relEndPosition);

        edgeCollider2D.points = points.ToArray ();

        lineRenderer.numPositions = 2;
        // The line renderer stores the end at index 0 and the source at index 1.
        lineRenderer.SetPosition (1, relSourcePosition);
        lineRenderer.SetPosition (0, relEndPosition);

        if (head != null)
        {
            head.localPosition = relSourcePosition;
            // Head and tail are shown only in the firing phase, not during the warning.
            head.gameObject.SetActive(firing);
        }
        if (body != null)
        {
            body.localPosition = relSourcePosition;
        }
        if (tail != null)
        {
           tail.localPosition = relEndPosition;
           tail.gameObject.SetActive(firing);
        }
        hitpoint = relEndPosition;
    }

    protected override void HitObject (GameObject obj) {
        base.HitObject (obj);
        lastTime = Time.time;
    }

    void OnTriggerStay2D(Collider2D col)
    {
        // lastTime is shared by every collider, so the beam deals at most one hit per hitDeltaTime
        // in total: 0.1 seconds allows about ten hits a second.
        var deltaTime = Time.time - lastTime;
        if (deltaTime > hitDeltaTime)
        {
            OnTriggerEnter2D(col);
        }
    }

    public override void OnTriggerEnter2D(Collider2D col)
    {
        var deltaTime = Time.time - lastTime;
        if (deltaTime > hitDeltaTime)
        {
             base.OnTriggerEnter2D(col);
        }
    }
}
