/*
 * Spawns the explosion particles at this object's pose and destroys them after two seconds.
 */
using UnityEngine;

public class VirusExplosionOnDeath : MonoBehaviour
{
    public ParticleSystem Explosion;

    public void CreateExplosion()
    {
       
        Destroy(Instantiate(Explosion, transform.position, transform.rotation).gameObject, 2f);
    }
}
