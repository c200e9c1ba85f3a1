/*
 * Pushes a Rigidbody away from a point, with overloads that default the origin offset to zero and
 * the mode to ForceMode.Force.
 */
using UnityEngine;

public static class PPFXRigidbodyExtensions {

public static void AddExplosionForce (this Rigidbody body,
float explosionForce, Vector3 explosionRadiusCenter, float explosionRadius) {

AddExplosionForce (body, explosionForce, explosionRadiusCenter, explosionRadius, new Vector3(0f,0f,0f));

}

public static void AddExplosionForce (this Rigidbody body,
float explosionForce, Vector3 explosionRadiusCenter, float explosionRadius, Vector3 explosionOriginPoint) {

AddExplosionForce (body, explosionForce, explosionRadiusCenter, explosionRadius, explosionOriginPoint, ForceMode.Force);

}

public static void AddExplosionForce (this Rigidbody body,
float explosionForce, Vector3 explosionRadiusCenter, float explosionRadius, Vector3 explosionOriginPoint, ForceMode mode) {

// Only bodies within the radius are pushed; no falloff is applied.
if (Vector3.Distance(body.transform.position , explosionRadiusCenter) <= explosionRadius) {

// The direction is not normalized, so farther bodies are pushed harder: force 10 at 3 units away
// gives 3 × 10 / 5 = 6.
Vector3 dir = body.transform.position - (explosionRadiusCenter + explosionOriginPoint);
body.AddForce(dir * (explosionForce / 5), mode);

}

}

}
