using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Object pool per prefab. Instances taken from a prefab remember it and go back into its pool;
/// called on an instance, GetPooledInstance draws from that instance's prefab.
/// </summary>
public class PooledObject : MonoBehaviour {
    // Keyed by the prefab; a destroyed prefab's pool is dropped when the next pool is made.
    private static readonly Dictionary<PooledObject, List<PooledObject>> pools = new Dictionary<PooledObject, List<PooledObject>>();

    private PooledObject prefab;
    private bool inPool;

    public T GetPooledInstance<T>() where T : PooledObject {
        var source = Source();
        return source.Take<T>(source.transform.position, null);
    }

    public T GetPooledInstance<T>(Vector3 position) where T : PooledObject {
        return Source().Take<T>(position, null);
    }

    public T GetPooledInstance<T>(Vector3 position, Transform parent) where T : PooledObject {
        return Source().Take<T>(position, parent);
    }

    public void InitPool<T>(int count) where T : PooledObject {
        var source = Source();
        var pool = source.Pool();
        while (pool.Count < count) {
            var obj = source.Create(source.transform.position);
            obj.gameObject.SetActive(false);
            obj.inPool = true;
            pool.Add(obj);
        }
    }

    /// <summary>
    /// Deactivates the instance into its prefab's pool; an object that came from no pool is
    /// destroyed. Returning twice is ignored.
    /// </summary>
    public virtual void ReturnToPool() {
        if (inPool) {
            return;
        }
        inPool = true;
        gameObject.SetActive(false);
        if (prefab == null) {
            Destroy(gameObject);
            return;
        }
        prefab.Pool().Add(this);
    }

    private PooledObject Source() {
        return prefab != null ? prefab : this;
    }

    private List<PooledObject> Pool() {
        List<PooledObject> pool;
        if (!pools.TryGetValue(this, out pool)) {
            foreach (var key in new List<PooledObject>(pools.Keys)) {
                if (key == null) {
                    pools.Remove(key);
                }
            }
            pool = new List<PooledObject>();
            pools[this] = pool;
        }
        return pool;
    }

    private PooledObject Create(Vector3 position) {
        var obj = (PooledObject)Instantiate(this, position, transform.rotation);
        obj.prefab = this;
        return obj;
    }

    private T Take<T>(Vector3 position, Transform parent) where T : PooledObject {
        var pool = Pool();
        PooledObject obj = null;
        // Pooled instances destroyed meanwhile (a scene change) are skipped.
        while (obj == null && pool.Count > 0) {
            obj = pool[pool.Count - 1];
            pool.RemoveAt(pool.Count - 1);
        }
        if (obj == null) {
            obj = Create(position);
        }
        obj.inPool = false;
        obj.transform.SetParent(parent, true);
        obj.transform.position = position;
        obj.transform.rotation = transform.rotation;
        obj.gameObject.SetActive(true);
        return obj as T;
    }
}
