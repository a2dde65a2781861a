/*
 * A short-lived particle burst: Explode tints and starts the particle system, and Start schedules
 * Finish to destroy the object one second after it spawns.
 */
using UnityEngine;

public class Explosion : MonoBehaviour
{
    public ParticleSystem particle;

    void Start()
    {
        Invoke("Finish", 1.0f);
    }

    public void Explode(Color c)
    {
        ParticleSystem.MainModule main = particle.main;
        main.startColor = c;
        particle.gameObject.SetActive(true);
        particle.Play();
    }

    void Finish()
    {
        Destroy(this.gameObject);
    }
}
