/*
 * Offsets the start delay of this particle system and every descendant by the delay field. Start
 * zeroes all descendant delays, sets this system's delay, then adds delay to each descendant.
 * Pressing S repeats the same steps at runtime.
 */
using UnityEngine;

public class DelayParticleSystem : MonoBehaviour
{
    ParticleSystem s;
    public float delay;

    void Awake()
    {
        s = GetComponent<ParticleSystem>();
    }

    // Use this for initialization
    void Start()
    {
        // Zeroing first keeps each result at exactly delay, so repeated runs from Update don't
        // stack.
        ResetDelays(transform);

        ParticleSystem p = GetComponent<ParticleSystem>();
        if (p != null)
        {
            p.startDelay = 0;
            p.startDelay += delay;
        }
        AddDelays(transform);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.S))
        {
            ResetDelays(transform);
            ParticleSystem p = GetComponent<ParticleSystem>();
            if (p != null)
            {
                p.startDelay = 0;
                p.startDelay += delay;
            }
            AddDelays(transform);
        }
    }
    /// <summary>
    /// Walks all descendants depth first, leaving t itself to the caller.
    /// </summary>
    void AddDelays(Transform t)
    {
        foreach (Transform child in t)
        {
            ParticleSystem p = child.GetComponent<ParticleSystem>();
            if (p != null)
            {
                p.startDelay += delay;
            }
            AddDelays(child);
        }
    }

    /// <summary>
    /// Same walk as AddDelays, so both touch the same set of systems.
    /// </summary>
    void ResetDelays(Transform t)
    {
        foreach (Transform child in t)
        {
            ParticleSystem p = child.GetComponent<ParticleSystem>();
            if (p != null)
            {
                p.startDelay = 0;
            }
            ResetDelays(child);
        }
    }
}
