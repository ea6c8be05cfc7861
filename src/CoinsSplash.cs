/*
 * Turns coin particles that fall below the water plane into splash effects. Each frame it reads
 * the live particles, and for any whose position is below the plane's local y of zero it spawns a
 * splash and zeros its lifetime. It then writes the array back so those particles vanish.
 */
using UnityEngine;

public class CoinsSplash : MonoBehaviour {


    public ParticleSystem ps;
    public Transform waterTransform;

    // Use this for initialization
    void Start() {
        waterTransform = GameControllerScript.Instance.waterPlane;
    }

    // Update is called once per frame
    void Update() {
        // Only the first 256 live particles are read, and the buffer is allocated anew each frame.
        ParticleSystem.Particle[] particleArray = new ParticleSystem.Particle[256];

        int numParticlesAlive = ps.GetParticles(particleArray);

        for (int i = 0; i < numParticlesAlive; i++)
        {
            if (waterTransform.InverseTransformPoint(particleArray[i].position).y < 0)
            {
                Vector3 splashLocation = particleArray[i].position;

                Instantiate(ResourceManager.GetResource("Prefabs/CoinSplashPrefab"), splashLocation, Quaternion.identity);

                particleArray[i].lifetime = 0;
            }
            
        }

        // Passing the alive count writes back only the entries that were read.
        ps.SetParticles(particleArray, numParticlesAlive);
    }
}
