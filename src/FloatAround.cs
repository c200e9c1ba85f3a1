/*
 * Drifts this object inside a rectangle in local space. Each physics step, Movingboss moves it by
 * target scaled by the frame time, draws a new random target every one or two seconds, and eases
 * it back toward any bound it has crossed. A coroutine started in Start picks ranAtack again once
 * a second and restarts itself each time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FloatAround : MonoBehaviour {

    public Vector3 maxPosition;
    public Vector3 minPosition;

    Vector3 target;
    float timer;

    int sec;
    int ranAtack;

    void Start()
    {
        target = ResetTarget();
        StartCoroutine(Moving());
    }

    void FixedUpdate()
    {
        Movingboss();
    }

    public void Movingboss()
    {
        // sec starts at 0, so the second step already draws a new target and duration, and
        // ResetSec clears timer.
        if (timer > sec)
        {
            target = ResetTarget();
            sec = ResetSec();
        }

        timer += Time.deltaTime;

        switch(ranAtack){
		case 0 :
			transform.Translate (new Vector3 (target.x * Time.deltaTime, target.y * Time.deltaTime, 0));
			break;
		}

        if (transform.localPosition.x >= maxPosition.x)
        {
            // A Lerp of 0.01 removes only one percent of the overshoot per step: x at 10.5 with a
            // maximum of 10 becomes 10.495.
            transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(maxPosition.x, transform.localPosition.y, transform.localPosition.z), 0.01f);
        }

        if (transform.localPosition.x <= minPosition.x)
        {
            transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(minPosition.x, transform.localPosition.y, transform.localPosition.z), 0.01f);
        }

        if (transform.localPosition.y >= maxPosition.y)
        {
            transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(transform.localPosition.x, maxPosition.y, transform.localPosition.z), 0.01f);
        }

        if (transform.localPosition.y <= minPosition.y)
        {
            transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(transform.localPosition.x, minPosition.y, transform.localPosition.z), 0.01f);
        }
    }

    IEnumerator Moving()
    {
        yield return new WaitForSeconds(1.0f);
        // The integer maximum is exclusive, so this always yields 0 and the translate case always
        // runs.
        ranAtack = UnityEngine.Random.Range(0, 1);
        StartCoroutine(Moving());
    }

    public int ResetSec()
    {
        timer = 0;
        // Returns 1 or 2, since the integer maximum is exclusive.
        return UnityEngine.Random.Range(1, 3);
    }

    public Vector3 ResetTarget()
    {
        return new Vector3(UnityEngine.Random.Range(minPosition.x, maxPosition.x), UnityEngine.Random.Range(minPosition.y, maxPosition.y), transform.localPosition.z);
    }
}
