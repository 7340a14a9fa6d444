/*
 * Base for pooled world-space effects: Init places the effect and starts a countdown of LifeTime
 * seconds, after which FinishClaim hands the object back to VFXManager. Subclasses override
 * LifeTime and set endedEffect false to run a motion phase first, because the countdown only
 * advances while endedEffect is true.
 */
using UnityEngine;

/// <summary>
/// VFX object in world space
/// </summary>
public class WorldParticle : MonoPoolObject
{
    public WorldVFXType ParticleType;

    /// <summary>
    /// Large fireworks last 10 seconds, every other type 2.
    /// </summary>
    protected virtual float LifeTime
    {
        get
        {
            if (ParticleType == WorldVFXType.FireworksLarge)
                return 10f;

            return 2f;
        }
    }

    // how long till the end of the effect?
    protected float timeTillDeath;

    // did the animation end? (not used when called from animator event)
    protected bool endedEffect;


    protected override void OnAwake()
    {
        base.OnAwake();
    }

    protected override void OnSleep()
    {
        base.OnSleep();
    }

    /// <summary>
    /// Initialize the world particle effect
    /// </summary>
    /// <param name="type">particle type effect</param>
    /// <param name="worldPos">where to play it</param>
    public void Init(WorldVFXType type, Vector3 worldPos)
    {
        ParticleType = type;
        transform.position = worldPos;
        // True here means the countdown begins on the next frame; the subclasses clear it right
        // after calling this.
        endedEffect = true;
        timeTillDeath = LifeTime;
        gameObject.SetActive(true);
    }

    protected virtual void Update()
    {
        // prevent this effect from running multiple times without calling init first
        if (!endedEffect)
            return;

        if (timeTillDeath > 0f)
        {
            timeTillDeath -= Time.deltaTime;
        }
        else
        {
            FinishClaim();
        }

    }

    protected virtual void FinishClaim()
    {
        VFXManager.Instance.WorldParticleFinished(this);
    }
}
