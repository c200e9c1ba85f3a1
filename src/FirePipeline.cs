/*
 * On enable, creates one copy of the prefab at (0, -6, 0) and then disables itself.
 */
using UnityEngine;

public class FirePipeline : MonoBehaviour {

    public GameObject firePipelinePrefab;

    void OnEnable()
    {
        Instantiate(firePipelinePrefab, new Vector3(0, -6, 0), Quaternion.identity);
        gameObject.SetActive(false);
    }
    
}
