using UnityEngine;

public class ParticleUnscale : MonoBehaviour
{
    ParticleSystem particle;
    float lastTime;
    void Awake()
    {
        particle = GetComponent<ParticleSystem>();
    }

    // Use this for initialization
    void Start()
    {
        lastTime = Time.realtimeSinceStartup;
    }

    // Update is called once per frame
    void Update()
    {
        // Advances the particles by real elapsed time, so they keep playing while Time.timeScale
        // is 0.
        float deltaTime = Time.realtimeSinceStartup - lastTime;
        // With restart false, each frame adds to the current state instead of replaying from zero.
        particle.Simulate(deltaTime, true, false);
        lastTime = Time.realtimeSinceStartup;
    }
}
