/*
 * Instantiates objectToSpawn at this object's position and rotation on Start, and parents the copy
 * to this object when spawnAsChild is set.
 */
using UnityEngine;

public class SpawnObject : MonoBehaviour
{
    public GameObject objectToSpawn;
    public bool spawnAsChild = true;
    private GameObject _spawned;

    void Start()
    {
        _spawned = (GameObject)Instantiate (objectToSpawn, transform.position, transform.rotation);
        
        if (spawnAsChild)
        {
            _spawned.transform.parent = gameObject.transform;
        }
    }
}
