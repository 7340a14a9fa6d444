/*
 * Pools and spawns visual effects. These are reward-claim particles that start from a scattered
 * screen position and head for a UI target transform, floating text in the world, and world
 * particle effects pooled per effect type. Init builds the pools from prefabs held by
 * ResourcesManager and must run before any Create method, while Clear empties them. Each Create
 * method first checks ShouldCreateParticles; the text variants also require the position to lie
 * near the viewport centre. Finished world particles go back to their pool through
 * WorldParticleFinished.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class VFXManager : MonoBehaviour 
{
    #region INSTANCE
    private static VFXManager instance;

	/// <summary>
	/// Finds an existing component in the scene and never creates one, so this stays null when none
	/// is present.
	/// </summary>
	public static VFXManager Instance
	{
		get
		{
			if (instance == null)
				instance = GameObject.FindObjectOfType<VFXManager>();

			return instance;
		}
	}
	#endregion

    #region FIELDS +PROPERTIES
    private MonoPoolWrapper<RewardClaimParticle> claimParticlePool;
    /// <summary>
    /// Number of claim particles the pool is built with.
    /// </summary>
    private static readonly int initialClaimParticles = 30;

    public Transform GoldClaimParticlesTarget;
    public Transform HeartClaimParticlesTarget;
    public Transform DiamondClaimParticlesTarget;
    public Transform StarClaimParticlesTarget;
    public Transform RoomStorageClaimParticlesTarget;
    /// <summary>
    /// Built in Init. Any ClaimVFXType passed to CreateClaimParticles has to be a key here, or the
    /// lookup throws.
    /// </summary>
    private Dictionary<ClaimVFXType, Transform> ClaimTransformTargets;
    public Transform ClaimParticlesParent;

    private MonoPoolWrapper<WorldParticleText> worldTextParticlePool;
    private static readonly int initialTextUpParticles = 4;

    /// <summary>
    /// Holds a pool only for types listed in RegularWorldParticles that also have a prefab.
    /// </summary>
    private Dictionary<WorldVFXType, MonoPoolWrapper<WorldParticle>> worldParticlesPools;
    private const int InitialWorldParticles = 3;

    #endregion

    /// <summary>
    /// These awake and sleep delegates only forward to the MonoPoolObject defaults. They are handed
    /// to the pools in Init.
    /// </summary>
    private Action<RewardClaimParticle> OnClaimParticleAwakeAction = particle =>
    {
        MonoPoolObject.DefaultAwakeAction(particle);
    };

    private Action<RewardClaimParticle> OnClaimParticleSleepAction = particle =>
    {
        MonoPoolObject.DefaultSleepAction(particle);
    };

    private Action<WorldParticleText> OnWorldTextAwakeAction = particle =>
    {
        MonoPoolObject.DefaultAwakeAction(particle);
    };

    private Action<WorldParticleText> OnWorldTextSleepAction = particle =>
    {
        MonoPoolObject.DefaultSleepAction(particle);
    };

    private Action<WorldParticle> OnWorldParticleAwakeAction = particle =>
    {
        MonoPoolObject.DefaultAwakeAction(particle);
    };

    private Action<WorldParticle> OnWorldParticleSleepAction = particle =>
    {
        MonoPoolObject.DefaultSleepAction(particle);
    };

    #region INITIALIZATION

    public void Init()
    {
        // In test mode no pools or targets are built. Clear and ShouldCreateParticles also check
        // test mode, so the null pools are not touched.
        if (HossimSettings.IsTesting)
            return;

        //add to dictionary
        ClaimTransformTargets = new Dictionary<ClaimVFXType, Transform>()
        {
            { ClaimVFXType.Coin, GoldClaimParticlesTarget },
            { ClaimVFXType.Heart, HeartClaimParticlesTarget },
            { ClaimVFXType.Diamond, DiamondClaimParticlesTarget },
            { ClaimVFXType.Star, StarClaimParticlesTarget },
            { ClaimVFXType.RoomStorage, RoomStorageClaimParticlesTarget }
        };

        //get the prefab
        RewardClaimParticle claimParticlePrefab = ResourcesManager.Instance.ClaimParticlePrefab;
        // The constructor takes the sleep action before the awake action.
        claimParticlePool = new MonoPoolWrapper<RewardClaimParticle>(claimParticlePrefab, initialClaimParticles, OnClaimParticleSleepAction, OnClaimParticleAwakeAction);

        //get the prefab
        WorldParticleText textUpVfxPrefab = ResourcesManager.Instance.WorldTextUpParticlePrefab;
        worldTextParticlePool = new MonoPoolWrapper<WorldParticleText>(textUpVfxPrefab, initialTextUpParticles, OnWorldTextSleepAction, OnWorldTextAwakeAction);

        //init pools for worldvfx with common prefabs
        worldParticlesPools = new Dictionary<WorldVFXType, MonoPoolWrapper<WorldParticle>>();
        for(int i = 0; i < RegularWorldParticles.Count; i++)
        {
            var type = RegularWorldParticles[i];
            WorldParticle vfxPrefab = GetWorldParticlesPrefab(type);
            // Types without a prefab get no pool. Later requests for them reach the error log in
            // CreateWorldParticles.
            if (vfxPrefab == null)
                continue;

            worldParticlesPools[type] = new MonoPoolWrapper<WorldParticle>(vfxPrefab,
                                                                     InitialWorldParticles,
                                                                     OnWorldParticleSleepAction,
                                                                     OnWorldParticleAwakeAction);
        }
    }
    #endregion

    #region CLEAR
    public void Clear()
    {
        if (HossimSettings.IsTesting)
            return;

        claimParticlePool.ClearPool();
        worldTextParticlePool.ClearPool();

        // Each world pool is cleared before the dictionary is emptied. After this, world particle
        // requests log errors until Init runs again.
        foreach (var worldParticlesType in worldParticlesPools.Keys)
        {
            if (worldParticlesPools[worldParticlesType] != null)
                worldParticlesPools[worldParticlesType].ClearPool();
        }
        worldParticlesPools.Clear();
    }

    #endregion

    public bool ShouldCreateParticles()
    {
        // World particles should not be created when game is in test mode, the game loop isn't updating or another hospital is visited
        return (!HossimSettings.IsTesting) && GameLoopController.ShouldRunUpdate() && !GameStateManager.IsVisitingHospital;
    }

    /// <summary>
    /// World particles are only spawned if they are within specified viewport radius.
    /// 0.5f is half of viewport width, so viewport radius actually determines circle radius in viewport space
    /// </summary>
    public bool ShouldCreateParticlesAtPosition(Vector3 worldPos)
    {
        // Without a main camera, nothing is spawned.
        if (Camera.main == null)
            return false;

        //if it's within viewport radius, yes it should create particles
        Vector2 viewportPos = Camera.main.WorldToViewportPoint(worldPos);

        // Viewport coordinates run 0 to 1 on each axis, with the centre at (0.5, 0.5). Comparing
        // the squared distance with 0.5 gives a radius of about 0.707, which reaches the screen
        // corners. Point (1, 1) gives 0.25 + 0.25 = 0.5 and passes; point (1.3, 0.5) gives 0.64
        // and is rejected.
        float distToCenterSqr = (viewportPos - new Vector2(0.5f, 0.5f)).sqrMagnitude;
        return distToCenterSqr <= 0.5f;
    }

    private WorldParticle GetWorldParticlesPrefab(WorldVFXType type)
    {
        if (ResourcesManager.Instance.WorldVFXPrefabs.ContainsKey(type))
            return ResourcesManager.Instance.WorldVFXPrefabs[type];
        else
            return null;
    }

	public void CreateWorldParticles(Vector3 startPosition, WorldVFXType vfxType)
	{
        if (!ShouldCreateParticles())
            return;

		// An effect type not listed in RegularWorldParticles, or lacking a prefab, has no pool and
		// only logs an error.
		if (worldParticlesPools.ContainsKey(vfxType))
		{
            WorldParticle worldVfx = worldParticlesPools[vfxType].GetObjectFromPool();
            if (worldVfx != null)
                worldVfx.Init(vfxType, startPosition);
		}
		else
		{
			Debug.LogError("No world particle loaded for type "+vfxType+". Check if particle is added to RegularWorldParticles list in VFXManager!");
		}
	}

	/// <summary>
	/// World particle finished - return it to pool
	/// </summary>
	/// <param name="particle">Particle.</param>
	public void WorldParticleFinished(WorldParticle particle)
	{
		if (particle != null)
			particle.ReturnToPool();
	}

    public void CreateWorldSpriteUpParticle(Vector3 position, Sprite sprite, float scale = 1f)
    {
        var vfxType = WorldVFXType.WorldSpriteUp;

        if (!ShouldCreateParticles())
            return;

        if (worldParticlesPools.ContainsKey(vfxType))
        {
            WorldParticle worldVfx = worldParticlesPools[vfxType].GetObjectFromPool();
            if (worldVfx != null)
            {
                // The sprite variant shares the WorldSpriteUp pool. It is only initialised when
                // the pooled object carries a WorldParticleSprite component.
                WorldParticleSprite worldSprite = worldVfx.GetComponent<WorldParticleSprite>();
                if(worldSprite != null)
                    worldSprite.Init(vfxType, position, sprite, scale);
            }    
        }
        else
        {
            Debug.LogError("No world particle loaded for type " + vfxType + ". Check if particle is added to RegularWorldParticles list in VFXManager!");
        }
    }

    #region CLAIM VFX

    /// <summary>
    /// Splits the reward amount across several particles that fly toward the UI target for the
    /// type. A world start point is converted to screen space through Camera.main, while worldPos
    /// false treats startPosition as screen coordinates already.
    /// </summary>
    public void CreateClaimParticles(Vector3 startPosition, ClaimVFXType vfxType, int amount, bool worldPos = true)
	{
        if (!ShouldCreateParticles())
            return;

        Vector3 screenStartPosition;
        if (worldPos)
            screenStartPosition = Camera.main.WorldToScreenPoint(startPosition);
        else
            screenStartPosition = startPosition;

        // A count of zero or less, as for amount 0, creates nothing and also avoids dividing by
        // zero below.
        int particlesToCreate = GetRandomParticlesCount(amount);
        if (particlesToCreate <= 0)
            return;
		// Example: amount 37 and a count of 12 give 3 per particle. The last particle adds 37 % 12
		// = 1, so the parts sum to 37.
		int amountPerParticle = amount / particlesToCreate;

		int totalClaimed = 0;
		int amountToClaim;
		Vector3 targetPosition;
        for (int i = 0; i < particlesToCreate; i++)
        {
            // Each start point is offset up to 25 pixels on each axis, so the particles do not all
            // stack on one point.
            float randomX = (UnityEngine.Random.value - 0.5f) * 50;
            float randomY = (UnityEngine.Random.value - 0.5f) * 50;

            targetPosition = screenStartPosition + new Vector3(randomX, randomY, 0);

            RewardClaimParticle particle = GetClaimParticleFromPool();
            // When the pool yields no particle, the loop ends, and the remaining particles,
            // including the last one carrying the remainder, are not created.
            if (particle == null)
                return;
            
			amountToClaim = amountPerParticle;
			if(i == particlesToCreate - 1)
				amountToClaim += amount % particlesToCreate;

			totalClaimed += amountToClaim;
            // The particle moves from its scattered screen start to the current position of the
            // target transform for the type.
            particle.Init(vfxType, targetPosition, ClaimTransformTargets[vfxType].position, amountToClaim);
        }
    }

    public RewardClaimParticle GetClaimParticleFromPool()
    {
        return claimParticlePool.GetObjectFromPool();
    }

    private int GetRandomParticlesCount(int amount)
    {
        // Below 10, one particle is made per unit. From 10 to 49 the count is 10 to 19. From 50 up
        // it is 22 to 25, because the integer Random.Range excludes its maximum.
        int minCount = 0;
        int maxCount = 0;

        // change cap number range on big and medium amounts
        if (amount < 10)
        {
            minCount = amount;
            maxCount = amount;
        } 
        else if (amount < 50)
        {
            minCount = 10;
            maxCount = 20;
        }
        else
        {
            minCount = 22;
            maxCount = 26;
        }

        // calculate the maximum number of particles with the rounded random value
        var roundedCount = UnityEngine.Random.Range(minCount, maxCount);
        // Capping at amount keeps every particle worth at least 1. For example, amount 12 with a
        // roll of 15 becomes 12 particles of 1 each.
        return Mathf.Min(amount, roundedCount);
    }
    #endregion

    #region WORLD TEXT VFX

    public void CreateWorldTextParticles(Vector3 worldPos, WorldVFXType vfxType, float amount, float delay = 0f, float textScale = 1f, float lifetime = 0.5f)
	{
        if (!ShouldCreateParticles())
            return;

        // world particles are only really spawned if they are within viewport radius
        if (!ShouldCreateParticlesAtPosition(worldPos))
            return;

        // Runs as a coroutine so the optional delay can pass before the text spawns. The viewport
        // check above uses the position at call time.
        StartCoroutine(DelayedCreateWorldTextParticles(worldPos, vfxType, amount, delay, textScale, lifetime));
	}

    /// <summary>
    /// Particle type/value info is bound to the object - world position of object is sampled again in the coroutine after the delay
    /// </summary>
    public void CreateWorldTextParticlesAtObject(IInfoObject infoObj, WorldVFXType vfxType, float amount, float delay = 0f, float textScale = 1f, float lifetime = 0.5f)
    {
        if (!ShouldCreateParticles())
            return;

        if (infoObj == null)
            return;

        // world particles are only really spawned if they are within viewport radius
        if (!ShouldCreateParticlesAtPosition(infoObj.GetPosition()))
            return;

        // The object itself is passed on, so its position can be read again when the text actually
        // spawns.
        StartCoroutine(DelayedCreateWorldTextParticles(infoObj, vfxType, amount, delay, textScale, lifetime));
    }

    /// <summary>
	/// Fixed world position for particle
    /// </summary>
    private System.Collections.IEnumerator DelayedCreateWorldTextParticles(Vector3 worldPos, WorldVFXType vfxType, float amount, float delay, float textScale, float lifetime)
	{
		// A zero delay spawns the text in the same frame the coroutine starts.
		if (delay > 0f)
			yield return new WaitForSeconds(delay);
		
		WorldParticleText particleObj = GetWorldTextParticleFromPool();
		if (particleObj == null)
			yield break;

        // The text shows the amount rounded to the nearest integer.
        particleObj.Init(vfxType, Mathf.RoundToInt(amount), worldPos, textScale, lifetime);
	}

    /// <summary>
	/// World position on infoObject is checked again after the delay, right before spawning the particle
    /// </summary>
    private System.Collections.IEnumerator DelayedCreateWorldTextParticles(IInfoObject infoObj, WorldVFXType vfxType, float amount, float delay, float textScale, float lifetime)
    {
        if (infoObj == null)
            yield break;

        if (delay > 0f)
            yield return new WaitForSeconds(delay);

        // double check the infoObj and position right before spawning particle
        if (!ShouldCreateParticles() || !ShouldCreateParticlesAtPosition(infoObj.GetPosition()) || infoObj == null)
            yield break;

        WorldParticleText particleObj = GetWorldTextParticleFromPool();
        if (particleObj == null)
            yield break;

        // The text starts half a unit above the object's position as read after the delay.
        Vector3 pos = infoObj.GetPosition() + new Vector3(0, 0.5f, 0);
        particleObj.Init(vfxType, Mathf.RoundToInt(amount), pos, textScale, lifetime);
    }

    public WorldParticleText GetWorldTextParticleFromPool()
	{
		return worldTextParticlePool.GetObjectFromPool();
	}

	#endregion

	/// <summary>
	/// Only these types get pools in Init. A new WorldVFXType needs an entry here plus a prefab in
	/// ResourcesManager before CreateWorldParticles can spawn it.
	/// </summary>
	private static List<WorldVFXType> RegularWorldParticles = new List<WorldVFXType>()
	{
		WorldVFXType.StarBlueBlast,
		WorldVFXType.StarBurstGreen,
        WorldVFXType.PatientHeal,
        WorldVFXType.SmokePoof,
        WorldVFXType.DeathSmokePoof,
        WorldVFXType.PatientBoosterNegative,
        WorldVFXType.PatientBoosterPositive,
        WorldVFXType.StarPoof,
        WorldVFXType.WorldSpriteUp,
        WorldVFXType.FireworksLarge,
	};
}
