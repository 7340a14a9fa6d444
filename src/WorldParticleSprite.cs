/*
 * Sprite effect that first accelerates from rest toward a point just above and beside its spawn
 * position, then stays for the 0.8-second base countdown before being returned.
 */
using UnityEngine;

/// <summary>
/// Particle that is a sprite, moves towards target until it is close enough
/// </summary>
public class WorldParticleSprite : WorldParticle
{
    /// <summary>
    /// Renderer to move
    /// </summary>
    public SpriteRenderer SpriteRenderer;

    // target to fly to
    public Vector3 target;

    // how fast/will the coin be gravitationed towards target - the higher the more instant
    private float gravityIntensity = 10f;

    // defines how close can the coin get to target to complete the mission
    private float targetTreshold = .05f;

    private Vector3 particleSpeed = Vector3.zero;

    protected override float LifeTime
    {
        get
        {
            return 0.8f;
        }
    }

    protected override void OnAwake()
    {
        base.OnAwake();

        if (SpriteRenderer == null)
        {
            SpriteRenderer = GetComponentInChildren<SpriteRenderer>();
        }
    }

    /// <summary>
    /// Init specific to sprite particles
    /// </summary>
    /// <param name="vfxType"></param>
    /// <param name="worldPos"></param>
    /// <param name="sprite"></param>
    public void Init(WorldVFXType vfxType, Vector3 worldPos, Sprite sprite, float scale = 1)
    {
        Init(vfxType, worldPos);
        // With a pull of 10 and no starting speed, the sprite moves in a straight line over about
        // 0.52 units and reaches the target in roughly 0.32 seconds.
        target = worldPos + new Vector3(0.3f, 0.3f, 0.3f);

        if (SpriteRenderer != null)
        {
            SpriteRenderer.sprite = sprite;
            // The sprite is scaled to 20 times the given scale, so a scale of 0.5 gives 10.
            SpriteRenderer.transform.localScale = new Vector3(20, 20, 20) * scale;
        }

        particleSpeed = Vector3.zero;
        // Cleared after the base Init so that the base countdown waits until the motion below
        // ends.
        endedEffect = false;
    }

    protected override void Update()
    {
        base.Update();

        if (!endedEffect)
        {
            // move the object in the position we want, and also add more and more speed towards the end - ratio with the distance between target and current position
            // needed to show the complexity of the effect
            transform.position += particleSpeed * Time.deltaTime;
            // Passing above the target's height also stops the motion, in case a frame jumps past
            // the 0.05 threshold.
            particleSpeed += (gravityIntensity * (target - transform.position).normalized) * Time.deltaTime;

            // finishing the animation, once the object is close to the target
            if (Vector3.Distance(target, transform.position) < targetTreshold || transform.position.y > target.y)
            {
                endedEffect = true;
            }
        }
    }
}
