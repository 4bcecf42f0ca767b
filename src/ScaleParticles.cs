/*
 * Scales this object and every child particle system by ScaleSize once, using sizes captured in
 * Awake so the factor multiplies the original values.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScaleParticles : MonoBehaviour {
 
    public float ScaleSize = 1f;
    /// <summary>
    /// A flat list holding each system's startSize, followed by its renderer's lengthScale and
    /// velocityScale when a renderer exists.
    /// </summary>
    List<float> initialSizes = new List<float>();
 
 
	void Awake ()
    {
        var parSys = gameObject.GetComponentsInChildren<ParticleSystem>();
        foreach (var ps in parSys)
        {
            initialSizes.Add(ps.startSize);
            var parRenderer = ps.GetComponent<ParticleSystemRenderer>();
            if (parRenderer)
            {
                initialSizes.Add(parRenderer.lengthScale);
                initialSizes.Add(parRenderer.velocityScale);
            }
        }
    }
 
 
    void Start()
    { 
            gameObject.transform.localScale = new Vector3(ScaleSize, ScaleSize, ScaleSize);
            // Reads the list in the same order Awake filled it, so the set of child systems and
            // renderers must not change in between; with ScaleSize 2, a startSize of 0.5 becomes
            // 1.
            var i = 0;
            var parSys = gameObject.GetComponentsInChildren<ParticleSystem>();
            foreach (var ps in parSys)
            {
                ps.startSize = initialSizes[i++] * ScaleSize;
                var parRenderer = ps.GetComponent<ParticleSystemRenderer>();
                if (parRenderer)
                { 
                    parRenderer.lengthScale = initialSizes[i++] * ScaleSize;
                    parRenderer.velocityScale = initialSizes[i++] * ScaleSize;
                }
            }
    }
}
