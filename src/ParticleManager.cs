using System.Collections;
using Misc.Poolers;
using Misc.Singletons;
using UnityEngine;

public enum ParticleType
{
    Fusion,
    CoinTap,
    InvalidFusion,
    LaunchRocket
}

/// <summary>
/// Shows pooled particle effects; particlePools holds one pool per ParticleType, in the enum's
/// order.
/// </summary>
public class ParticleManager : Singleton<ParticleManager>
{
    public ObjectPooler[] particlePools;
    public float particleLifeTime = 1f;

    public void GenerateParticle(ParticleType particleType, Vector3 position)
    {
        GameObject particle = particlePools[(int)particleType].GetPooledGameObject();
        particle.transform.position = position;
        particle.SetActive(true);
        StartCoroutine(HideParticle(particle));
    }

    /// <summary>
    /// Hiding hands the particle back to its pool.
    /// </summary>
    private IEnumerator HideParticle(GameObject particle)
    {
        yield return new WaitForSeconds(particleLifeTime);
        particle.SetActive(false);
    }
}
