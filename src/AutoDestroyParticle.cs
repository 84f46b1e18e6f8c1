/*
 * Destroys its game object once the particle system and its children stop.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class AutoDestroyParticle : MonoBehaviour 
{
    void Update()
    {
        if(!particleSystem.IsAlive(true))
        {
            DestroyObject(gameObject);
        }
    }
}
