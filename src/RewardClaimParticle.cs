/// <summary>
/// Reward claim VFX object
/// </summary>
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pooled reward icon that, after a short random delay, flies in screen space from the claim
/// position to a UI target, curving toward it, then adds its amount to the matching on-screen
/// counter and returns to the pool.
/// </summary>
public class RewardClaimParticle : MonoPoolObject
{
    public ClaimVFXType claimType;

    // target to fly to
    public Vector3 target;

    // changing
    private Vector3 coinSpeed;

    /// <summary>
    /// Random wait between 0.05 and 0.35 seconds set in OnAwake, so icons spawned together leave
    /// staggered.
    /// </summary>
    private float delayStart;

    /// <summary>
    /// Fixed at Init from whether the target lies below the start; it decides which crossing of the
    /// target's height ends the flight.
    /// </summary>
    private bool movingDownward;

    /// <summary>
    /// Added to the shown counter on arrival; room storage claims do not use it.
    /// </summary>
    public int amount;

    private Animator animator;

    // used to prevent effect running before it is initialized using "Init" function
    private bool initialized;

    /// <summary>
    /// How fast/will the coin be gravitationed towards target - the higher the more instant
    /// </summary>
    private float gravityIntensity = 700f;
    /// <summary>
    /// Defines how close to target should the coin get to complete the mission
    /// </summary>
    private float targetTreshold = 40f;

    // animation names
    private static readonly Dictionary<ClaimVFXType, string> ClaimParticleAnimNames = new Dictionary<ClaimVFXType, string>
    {
        {ClaimVFXType.Coin, "coin_fly_anim" },
        {ClaimVFXType.Heart, "heart_fly_anim" },
        {ClaimVFXType.Diamond, "diamond_fly_anim" },
        {ClaimVFXType.Star, "star_fly_anim" },
        {ClaimVFXType.RoomStorage, "box_fly" }
    };

    protected override void OnAwake()
    {
        base.OnAwake();
        delayStart = Random.Range(0.05f, 0.35f);

        if (animator == null)
        {
            animator = GetComponentInChildren<Animator>();
        }

        transform.SetParent(VFXManager.Instance.ClaimParticlesParent, true);
        transform.localScale = new Vector3(1.25f, 1.25f, 1.25f);
    }

    /// <summary>
    /// Initializes the claim
    /// </summary>
    /// <param name="claimType"></param>
    /// <param name="screenPos">position on screen</param>
    /// <param name="target"></param>
    /// <param name="amount"></param>
    public void Init(ClaimVFXType claimType, Vector3 screenPos, Vector3 target, int amount)
    {
        this.claimType = claimType;
        this.amount = amount;
        transform.position = screenPos;
        this.target = target;

        SetParticleSpeed();
        gameObject.SetActive(true);

        if (animator != null)
            animator.Play(ClaimParticleAnimNames[claimType]);

        // Update does nothing until this is set, so the pooled object stays still between
        // FinishClaim and the next Init.
        initialized = true;
    }

    private void SetParticleSpeed()
    {
        // Replaces the field's starting 700 with a random pull between 1000 and 1200 for each
        // flight.
        gravityIntensity = Random.Range(1000f, 1200f);
        float speedY = 35;
        movingDownward = false;

        if (target.y < transform.position.y)
        {
            movingDownward = true;
            speedY = -speedY;
        }

        // Starts at 35 units per second to the right and 35 vertically toward the target; for
        // example a start at y 100 with a target at y 900 gives (35, 35, 0), and a target below
        // gives (35, -35, 0).
        coinSpeed = new Vector3(35, speedY, 0);
    }

    private void Update()
    {
        // prevent this effect from running multiple times
        if (!initialized)
            return;

        if (delayStart > 0f)
        {
            delayStart -= Time.deltaTime;
        }
        else
        {
            // move the coin in the position we want, and also add more and more speed towards the end - ratio with the distance between target and current position
            // needed to show the complexity of the effect
            transform.position += coinSpeed * Time.deltaTime;
            // Each frame the speed gains the pull along the direction to the target, so the icon
            // curves in and speeds up.
            coinSpeed += (gravityIntensity * (target - transform.position).normalized) * Time.deltaTime;

            // Crossing the target's height in the travel direction also ends the flight, so a fast
            // icon that overshoots vertically still finishes.
            bool arrivedMovingDown = movingDownward && transform.position.y < target.y;
            bool arrivedMovingUp = !movingDownward && transform.position.y > target.y;

            // finishing the animation, once the coin is close to the target
            if (Vector3.Distance(target, transform.position) < targetTreshold || arrivedMovingDown || arrivedMovingUp)
            {
                PlayOnParticleHitAnim();
                FinishClaim();
            }
        }
    }

    private void FinishClaim()
    {
        ReturnToPool();
        initialized = false;
    }

    /// <summary>
    /// Each type updates its own shown counter and plays its gain icon; room storage only animates
    /// the store button.
    /// </summary>
    private void PlayOnParticleHitAnim()
    {
        if (claimType == ClaimVFXType.Coin)
        {
            UIController.Instance.MainUIController.AddShownMoney(amount);
            UIController.Instance.MainUIController.ShowMoneyGainIconAnim();
        }
        else if (claimType == ClaimVFXType.Diamond)
        {
            UIController.Instance.MainUIController.AddShownPremiumMoney(amount);
            UIController.Instance.MainUIController.ShowPremiumMoneyGainIconAnim();
        }
        else if (claimType == ClaimVFXType.Star)
        {
            UIController.Instance.MainUIController.AddShownExp(amount);
            UIController.Instance.MainUIController.ShowExpGainIconAnim();
        }
        else if (claimType == ClaimVFXType.Heart)
        {
            UIController.Instance.MainUIController.AddShownRep(amount);
            UIController.Instance.MainUIController.ShowRepGainIconAnim();
        }
        else if(claimType == ClaimVFXType.RoomStorage)
        {
            UIController.Instance.MainUIController.ShowMainStoreButtonAnimation();
        }
    }
}
