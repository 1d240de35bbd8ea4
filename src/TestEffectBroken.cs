/*
 * Test component that fades a particle system's colour-over-lifetime gradient by damage level.
 */
using UnityEngine;
using FluffyUnderware.DevTools.Extensions;

public class TestEffectBroken : MonoBehaviour
{

    public ParticleSystem Fx;
    public float Alpha;

    // Use this for initialization
    void Start()
    {
        Fx = transform.GetComponent<ParticleSystem>();
    }

    /// <summary>
    /// Copies the current gradient keys, sets the first two alpha keys to damagePercent (0.4 gives
    /// alpha 0.4 at both) and assigns the new gradient back; the gradient needs at least two alpha
    /// keys.
    /// </summary>
    public void PlayBrokenEffect(float damagePercent)
    {
        ParticleSystem.ColorOverLifetimeModule colorOver = Fx.colorOverLifetime;
        colorOver.enabled = true;
        UnityEngine.Gradient gradient = new UnityEngine.Gradient();
        GradientColorKey[] colorKeys = new GradientColorKey[colorOver.color.gradient.colorKeys.Length];
        colorOver.color.gradient.colorKeys.CopyTo(colorKeys, 0);
        GradientAlphaKey[] alphaKeys = new GradientAlphaKey[colorOver.color.gradient.alphaKeys.Length];
        colorOver.color.gradient.alphaKeys.CopyTo(alphaKeys, 0);
        alphaKeys[0].alpha = damagePercent;
        alphaKeys[1].alpha = damagePercent;
        gradient.SetKeys(colorKeys, alphaKeys);
        // Particle modules are views onto the system, so assigning color through this local copy
        // updates the particle system.
        colorOver.color = gradient;
    }
}
