/*
 * Drives the visible model of one Person. Init binds the Person, scales the root, finds the Model
 * child and an optional Base child, caches the collider, Animation and Canvas, moves them to the
 * Person's position and picks the collider layer by whether a hospital is being visited. Each
 * frame, Update first advances the Person's simulation. It then runs an animation state machine
 * that maps the Person's state to a PersonAnimState and, when a switch is due, ends the old state
 * and plays clips for the new one. Destroy reverses the setup and returns objects to their pools,
 * and info queries go to the Person.
 */
using System;
using UnityEngine;

public abstract class PersonModelController : MonoBehaviour, IPersonModelController, IInfoObject
{
    /// <summary>
    /// Child names looked up with FindDeepChild in InitModel; the Model child is required, while
    /// the Base child may be absent.
    /// </summary>
    public const string ExpectedModelGameobjectName = "Model";
    public const string ExpectedBaseGameobjectName = "Base";

    protected Person Person;

    protected GameObject PersonModel;
    private GameObject baseModel;
    private Collider personCollider;
    public Canvas PersonCanvas;

    /// <summary>
    /// State last chosen by AnimationUpdateStep; ShouldUpdateAnimState compares it with the state
    /// derived from the Person to decide whether to switch clips.
    /// </summary>
    protected PersonAnimState CharAnimState = PersonAnimState.IDLE;
    protected Animation CharAnimation;

    // Time after which the next idle sitting animation may be played.
    private float idleSittingDownAnimTimer;
    /// <summary>
    /// Set once the current state's one-shot clip has started, so GetAnimationStateFromPerson
    /// returns the looping variant next, for example ROOM_INTERACTING becomes
    /// ROOM_INTERACTING_LOOP. Cleared on every state switch and on Destroy.
    /// </summary>
    protected bool oneShotAnimDone = false;
    /// <summary>
    /// Keeps StandUp from queuing the StandUp clip more than once while SittingDown is still
    /// playing; ApplyAnimationEnd clears it when the STANDUP state ends.
    /// </summary>
    private bool standUpEnqueued = false;

    public Person GetPerson()
    {
        return Person;
    }

	public GridItem GetGridItem()
	{
		// Persons shouldn't be held in the grid.
		return null;
	}

    void Awake()
    {
    }

    /// <summary>
    /// A null person leaves the object unscaled, with no model components looked up. Components
    /// must be found before positions are set, because ResetModelPosition also moves the cached
    /// collider and canvas.
    /// </summary>
    public virtual void Init(Person person)
    {
        Person = person;
        if (Person == null) return;
        ScaleObject();

        InitModelComponents();
        SetRootPosition(Person.Position);
        ResetModelPosition();

        // Visited hospitals put the collider on the inactive layer instead of the clickable one.
        if (GameStateManager.IsVisitingHospital)
        {
            SetColliderLayer((int)LayerManager.GetInactiveObjectsLayer());
        }
        else
        {
            SetColliderLayer((int)LayerManager.GetClickableObjectsLayer());
        }
    }

    /// <summary>
    /// InitModel runs first because it reparents the Base under the Model. Subclasses can override
    /// LoadModelProps to add props before the lookups, which each take the first matching component
    /// anywhere below this object.
    /// </summary>
    protected virtual void InitModelComponents()
    {
        InitModel();
        LoadModelProps();

        personCollider = GetComponentInChildren<Collider>();
        CharAnimation = GetComponentInChildren<Animation>();

        PersonCanvas = GetComponentInChildren<Canvas>();
    }

    protected virtual void LoadModelProps()
    {
    }

    public void SetName(string name)
    {
        if (name != null && name.Length > 0)
            gameObject.name = name;
    }

    /// <summary>
    /// Reverses Init: restores unit scale, returns the model to its pool, moves the Base back under
    /// this root and returns the root to its pool. It then clears oneShotAnimDone so a reused
    /// instance starts from its one-shot clips.
    /// </summary>
    public void Destroy()
    {
        UnscaleObject();
        DestroyModel();
        DestroyBaseObject();
        oneShotAnimDone = false;
    }

    protected void DestroyBaseObject()
    {
        if (baseModel != null)
        {
            // InitModel parented the Base to the Model; this puts it back under the root before
            // the root goes to its pool.
            baseModel.transform.SetParent(gameObject.transform, false);
        }

        MonoPoolObject poolObj = gameObject.GetComponent<MonoPoolObject>();
        if (poolObj != null)
        {
            poolObj.ReturnToPool();
        }
    }

    protected void DestroyModel()
    {
        MonoPoolObject poolObj = PersonModel.GetComponent<MonoPoolObject>();
        if (poolObj != null)
        {
            poolObj.ReturnToPool();
        }
    }

    public GameObject GetGameObj()
    {
        return gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        UpdateStep();
    }

    /// <summary>
    /// Does nothing while GameLoopController says updates should not run, so simulation and
    /// animation pause together. The Person is advanced before the animation step so the derived
    /// animation state reflects this frame's person state.
    /// </summary>
    protected virtual void UpdateStep()
    {
        if (!GameLoopController.ShouldRunUpdate()) {
            return;
        }

        if (Person != null)
        {
            Person.UpdateStep(Time.deltaTime);
        }

        AnimationUpdateStep();
    }

    public virtual float GetMovementSpeedModifier()
    {
        return 1.0f;
    }

    /// <summary>
    /// Applied in Init and undone by UnscaleObject in Destroy, so pooled instances return at unit
    /// scale.
    /// </summary>
    void ScaleObject()
    {
        transform.localScale = new Vector3(2.4f, 2.4f, 2.4f);
    }

    void UnscaleObject()
    {
        transform.localScale = Vector3.one;
    }

    /// <summary>
    /// FindDeepChild searches below the root by name, and the Model result is dereferenced
    /// directly, so that child must exist. The Base is reparented under the Model with
    /// worldPositionStays set to true, keeping its world placement while later model moves and
    /// rotations carry it along.
    /// </summary>
    private void InitModel()
    {
        PersonModel = transform.FindDeepChild(ExpectedModelGameobjectName).gameObject;

        var possibleBase = transform.FindDeepChild(ExpectedBaseGameobjectName);
        if (possibleBase != null)
        {
            baseModel = possibleBase.gameObject;
            // The second parameter is used to prevent the object from auto-scaling.
            baseModel.transform.SetParent(PersonModel.transform, true);
        }
    }

    public void SetRootPosition(Vector3 position)
    {
        gameObject.transform.position = position;
    }

    /// <summary>
    /// Turns the model toward a world point, not along a direction: it uses the vector from the
    /// Person's position to that point. For example, a Person at (1,0,1) and a point at (1,0,5)
    /// give (0,0,4), facing +Z. A point equal to the Person's position returns early, since
    /// LookRotation needs a non-zero vector.
    /// </summary>
    public void RotateModelTowards(Vector3 direction)
    {
        if (PersonModel == null) return;

        Vector3 travelDirection = direction - Person.Position;
        if (travelDirection == Vector3.zero) return;

        Quaternion rotation = Quaternion.LookRotation(travelDirection);
        PersonModel.transform.rotation = rotation;
    }

    public void SetModelRotation(Vector3 rotation)
    {
        if (PersonModel != null) PersonModel.transform.rotation = Quaternion.Euler(rotation);
    }

    public void SetModelRotation(Quaternion rotation)
    {
        if (PersonModel != null) PersonModel.transform.rotation = rotation;
    }

    /// <summary>
    /// Moves the model, the collider's object and the canvas together; the canvas keeps its own
    /// height and takes only x and z. Example: position (3,0,7) with the canvas at y 2.5 moves the
    /// canvas to (3,2.5,7).
    /// </summary>
    public void SetModelPosition(Vector3 position)
    {
        if (PersonModel != null) PersonModel.transform.position = position;

        if (personCollider != null)
        {
            personCollider.transform.position = position;
        }

        if (PersonCanvas != null)
        {
            Vector3 newPosition = new Vector3(position.x, PersonCanvas.transform.position.y, position.z);
            PersonCanvas.transform.position = newPosition;
        }
    }

    /// <summary>
    /// Snaps model, collider and canvas back to the Person's logical position, as after standing up
    /// from a bench.
    /// </summary>
    public void ResetModelPosition()
    {
        SetModelPosition(Person.Position);
    }

    /// <summary>
    /// Uses a fresh lookup of the first child collider rather than the cached field; with no
    /// collider nothing changes.
    /// </summary>
    public void SetColliderLayer(int layer)
    {
        Collider col = GetComponentInChildren<Collider>();
        if (col != null)
        {
            col.gameObject.layer = layer;
        }
    }

    /// <summary>
    /// Staff take a material from the list for their type and gender, chosen by ModelVariation
    /// modulo the list length, so any variation wraps: variation 5 with 3 materials picks index 2.
    /// Persons that are neither staff nor patients keep their current material.
    /// </summary>
    public void ReplaceModelMaterial()
    {
        if (Person == null) return;
        SkinnedMeshRenderer meshRenderer = PersonModel.GetComponentInChildren<SkinnedMeshRenderer>();
        if (meshRenderer == null)
        {
            Debug.LogError("Couldn't find a skinned mesh renderer in model for " + Person.PersonType);
            return;
        }
        int materialIndex = 0;
        Material[] materials = null;

        Patient patient = Person as Patient;
        Staff staff = Person as Staff;

        if (staff != null)
        {
            materials = PersonManager.GetMaterialsForStaff(staff.PersonType, staff.Gender);
            materialIndex = staff.ModelVariation;
            materialIndex = materialIndex % materials.Length;
            meshRenderer.material = materials[materialIndex];
        }
        else if (patient != null)
        {
            // Ordinary patients get their illness material; a special illness type or a VIP
            // patient gets the subclass material instead.
            var illType = patient.Illness.IllnessType;
            if (!IllnessManager.IsIllnessTypeSpecial(illType) && patient.PatientClass != PatientClass.Vip)
            {
                meshRenderer.material = ResourcesManager.Instance.GetIllnessMaterial(illType);
            }
            else
            {
                meshRenderer.material = ResourcesManager.Instance.GetSubclassMaterial(patient.PatientSubClass);
            }
        }
    }

    protected void ChangeAnimationState(PersonAnimState newState)
    {
        CharAnimState = newState;
    }

    /// <summary>
    /// Runs only with an Animation component and while updates run. On a switch it lets the old
    /// state clean up, derives and stores the new state, clears oneShotAnimDone and plays the new
    /// state's clip. The state is derived before the flag is cleared, so a move from a one-shot to
    /// a loop happens at the first allowed switch. For example, SitDown sets the flag; when
    /// SittingDown stops, the derivation gives SITTING_IDLE_LOOP.
    /// </summary>
    public void AnimationUpdateStep()
    {
        if (!ShouldPlayAnimation())
        {
            return;
        }

        if (ShouldUpdateAnimState())
        {
            ApplyAnimationEnd();

            PersonAnimState newState = GetAnimationStateFromPerson();
            ChangeAnimationState(newState);

            oneShotAnimDone = false;
            PlayAnimBasedOnState();
        }
    }

    /// <summary>
    /// While walking, this returns true every frame unless a PATIENT_DISGUSTED_WALK clip is still
    /// playing. Otherwise a switch waits for the current clip to stop, except that walk, standing
    /// and sitting idle loops and room interaction states can be cut off at once.
    /// </summary>
    protected virtual bool ShouldUpdateAnimState()
    {
        PersonAnimState currentState = GetAnimationStateFromPerson();
        if (currentState == PersonAnimState.WALK)
        {
            if (IsPlayingAnimation())
            {
                return CharAnimState != PersonAnimState.PATIENT_DISGUSTED_WALK;
            }
            return true;
        }
        else
        {
            return !IsPlayingAnimation() ||
                    CharAnimState == PersonAnimState.WALK ||
                    CharAnimState == PersonAnimState.STANDING_IDLE_LOOP ||
                    CharAnimState == PersonAnimState.ROOM_INTERACTING ||
                    CharAnimState == PersonAnimState.ROOM_INTERACTING_LOOP ||
                    CharAnimState == PersonAnimState.SITTING_IDLE_LOOP;
        }
    }

    /// <summary>
    /// Leaving STANDUP ends the stand-up on the Person, clears standUpEnqueued and moves the model
    /// from the bench helper position back to the Person's position.
    /// </summary>
    protected virtual void ApplyAnimationEnd()
    {
        if (CharAnimState == PersonAnimState.STANDUP)
        {
            if (Person != null)
            {
                Person.IsStandingUp = false;
            }
            standUpEnqueued = false;
            ResetModelPosition();
        }
    }

    /// <summary>
    /// IsStandingUp overrides every person state. For Idle, RoomInteracting and bench use,
    /// oneShotAnimDone selects the looping state after the one-shot state. A non-bench prop gives
    /// PUSHBUTTON, then IDLE. Unlisted person states and a missing prop fall back to IDLE.
    /// </summary>
    protected virtual PersonAnimState GetAnimationStateFromPerson()
    {
        if (Person == null)
        {
            return PersonAnimState.IDLE;
        }

		Person.PersonState pState = Person.CurrentPersonState;
		if (Person.IsStandingUp)
		{
			return PersonAnimState.STANDUP;
		}

		switch(pState)
		{
		case Person.PersonState.Idle:
			if (oneShotAnimDone)
			{
				return PersonAnimState.STANDING_IDLE_LOOP;
			}
			return PersonAnimState.IDLE;

		case Person.PersonState.Walking:
			return PersonAnimState.WALK;
		case Person.PersonState.RoomInteracting:
			if (oneShotAnimDone)
			{
				return PersonAnimState.ROOM_INTERACTING_LOOP;
			}
			return PersonAnimState.ROOM_INTERACTING;

		case Person.PersonState.PropInteracting:
			if (Person.CurrentTargetProp != null)
			{
				if (Person.CurrentTargetProp.IsBench)
				{
					if (oneShotAnimDone)
					{
						return PersonAnimState.SITTING_IDLE_LOOP;
					}
					return PersonAnimState.SITDOWN;
				}
				if (oneShotAnimDone)
				{
					return PersonAnimState.IDLE;
				}
				return PersonAnimState.PUSHBUTTON;
			}
			else
			{
				return PersonAnimState.IDLE;
			}
		}
		return PersonAnimState.IDLE;
    }

    /// <summary>
    /// States without a case here, such as PATIENT_DISGUSTED_WALK, play nothing.
    /// </summary>
    private void PlayAnimBasedOnState()
    {
        switch(CharAnimState)
        {
            case PersonAnimState.IDLE:
                StandingIdle();
                break;
            case PersonAnimState.STANDING_IDLE_LOOP:
                StandingIdleLoop();
                break;
            case PersonAnimState.WALK:
                Walk();
                break;
            case PersonAnimState.ROOM_INTERACTING:
                InteractWithRoom();
                break;
            case PersonAnimState.ROOM_INTERACTING_LOOP:
                InteractWithRoomLoop();
                break;
            case PersonAnimState.SITDOWN:
                SitDown();
                break;
            case PersonAnimState.STANDUP:
                StandUp();
                break;
            case PersonAnimState.PUSHBUTTON:
                PushButton();
                break;
            case PersonAnimState.SITTING_IDLE_LOOP:
                SittingDownLoop();
                break;
            default:
                break;
        }
    }

    public bool ShouldPlayAnimation()
    {
        return CharAnimation != null && GameLoopController.ShouldRunUpdate();
    }

    public bool IsPlayingAnimation()
    {
        return CharAnimation != null && CharAnimation.isPlaying;
    }

    /// <summary>
    /// The clip is checked first so a missing name is logged by name. StopAll stops every other
    /// clip on the component.
    /// </summary>
    protected void PlayAnimation(string name)
    {
        AnimationClip clip = CharAnimation.GetClip(name);

        if (clip != null)
        {
            CharAnimation.Play(name, PlayMode.StopAll);
        }
        else
        {
            Debug.LogError("Couldn't find animation with name `" + name + "`");
        }
    }

    /// <summary>
    /// Queues the clip to start after the clips now playing finish; StandUp uses this to wait for
    /// SittingDown, and the sitting idle clips use it too.
    /// </summary>
    protected void PlayQueuedAnimation(string name)
    {
        AnimationClip clip = CharAnimation.GetClip(name);

        if (clip != null)
        {
            CharAnimation.PlayQueued(name);
        }
        else
        {
            Debug.LogError("Couldn't find animation with name `" + name + "`");
        }
    }

    protected virtual void Walk()
    {
        PlayAnimation("Walk");
    }

    /// <summary>
    /// Wheelchair patients play SittingTransition once. Others are posed at the first frame of
    /// Walk, and all clips are stopped for a still standing pose. In both cases the flag is set, so
    /// the next switch gives STANDING_IDLE_LOOP.
    /// </summary>
    protected virtual void StandingIdle()
    {
        if (IsPersonWheelchairBound() && !oneShotAnimDone)
        {
            PlayAnimation("SittingTransition");
            oneShotAnimDone = true;
            return;
        }

        var walk = CharAnimation.GetClip("Walk");
        if (walk != null)
        {
            walk.SampleAnimation(gameObject, 0.0f);
        }
        CharAnimation.Stop();
        oneShotAnimDone = true;
    }

    /// <summary>
    /// Wheelchair patients reuse the sitting idle loop; others play StandingIdle only when that
    /// clip exists, with no error otherwise.
    /// </summary>
    protected virtual void StandingIdleLoop()
    {
        oneShotAnimDone = true;

        if (IsPersonWheelchairBound())
        {
            SittingDownLoop();
        }
        else
        {
            AnimationClip stIdle = CharAnimation.GetClip("StandingIdle");

            if (stIdle != null)
            {
                PlayAnimation("StandingIdle");
            }
        }
    }

    protected virtual void InteractWithRoom()
    {
        return;
    }

    protected virtual void InteractWithRoomLoop()
    {
        return;
    }

    /// <summary>
    /// Wheelchair patients are already seated and only play SittingTransition; others are first
    /// placed and turned on the bench, then play SittingDown.
    /// </summary>
    protected void SitDown()
    {
        oneShotAnimDone = true;

        if (IsPersonWheelchairBound())
        {
            PlayAnimation("SittingTransition");
        }
        else
        {
            SitModelDown();
            PlayAnimation("SittingDown");
        }
    }

    /// <summary>
    /// Places the model at the bench's helper object for its current rotation, if there is one, and
    /// turns it to the bench's interaction direction.
    /// </summary>
    private void SitModelDown()
    {
        if (Person.CurrentTargetProp != null)
        {
            if (Person.CurrentTargetProp.IsBench) {
                GameObject patientHelper = Person.CurrentTargetProp.PropController.GetPatientHelper((int)Person.CurrentTargetProp.CurrentItemRotation);
                if (patientHelper != null)
                {
                    Vector3 patientHelperPosition = patientHelper.transform.position;
                    SetModelPosition(patientHelperPosition);
                }

                // Rotate character around in the bench orientation direction:
                SetModelRotation(Person.CurrentTargetProp.PropController.GetInteractionDirection());
            }
        }
    }

    /// <summary>
    /// Runs on each loop update but starts a clip only when nothing is playing and the timer has
    /// passed. The next allowed time is now plus a random spacing of one to two times the setting:
    /// spacing 4 at time 100 gives a time between 104 and 108. One of two idle clips is then queued
    /// with even odds.
    /// </summary>
    protected void SittingDownLoop()
    {
        oneShotAnimDone = true;

        if (!ShouldAnimateIdleSitting()) return;

        // Take a new idle sitting animation timer:
        float spacing = HossimSettings.SittingDownIdleAnimationsSpacing;
        spacing = UnityEngine.Random.Range(spacing, spacing * 2);
        idleSittingDownAnimTimer = Time.time + spacing;

        // Play a sitting idle animation:
        float rand = UnityEngine.Random.value;
        if (rand > 0.5f)
        {
            PlayQueuedAnimation("SittingIdle1");
        }
        else
        {
            PlayQueuedAnimation("SittingIdle2");
        }
    }

    private bool ShouldAnimateIdleSitting()
    {
        if (!ShouldPlayAnimation()) return false;
        return !IsPlayingAnimation() && Time.time > idleSittingDownAnimTimer;
    }

    /// <summary>
    /// While SittingDown is still playing, StandUp is queued behind it, and standUpEnqueued stops
    /// it from being queued again until ApplyAnimationEnd clears it. Otherwise the clip plays at
    /// once.
    /// </summary>
    private void StandUp()
    {
        // Standing up suddenly upon room finished means IDLE state is skipped:
        oneShotAnimDone = true;

        // Doesn't matter- we don't actually rotate the model of the wheelchair people
        if (IsPersonWheelchairBound()) return;

        if (CharAnimation.IsPlaying("SittingDown"))
        {
            if (!standUpEnqueued)
            {
                PlayQueuedAnimation("StandUp");
                standUpEnqueued = true;
            }
        }
        else
        {
            PlayAnimation("StandUp");
        }
    }

    /// <summary>
    /// Handymen at a bin face the bin's position, and other prop users turn to the prop's
    /// interaction direction. The flag is set, so the next switch after the clip stops returns
    /// IDLE.
    /// </summary>
    private void PushButton()
    {
        oneShotAnimDone = true;

        if (Person.CurrentTargetProp != null)
        {
            if (Person is Handyman && Person.CurrentTargetProp.IsBin) {
                RotateModelTowards(Person.CurrentTargetProp.Position);
            } else {
                SetModelRotation(Person.CurrentTargetProp.PropController.GetInteractionDirection());
            }
        }

        PlayAnimation("PushButton");
    }

    /// <summary>
    /// Only patients are checked, through IsWheelchairGrandpa; any other person counts as not
    /// wheelchair-bound.
    /// </summary>
    private bool IsPersonWheelchairBound()
    {
        if (Person is Patient)
        {
            return (Person as Patient).IsWheelchairGrandpa();
        }
        return false;
    }

    #region IInfoObject
    /// <summary>
    /// Each info query is forwarded to the bound Person cast to IInfoObject.
    /// </summary>
    public string GetName()
    {
        return ((IInfoObject)Person).GetName();
    }

    public string GetShortName()
    {
        return ((IInfoObject)Person).GetShortName();
    }

    public string GetShortDescription()
    {
        return ((IInfoObject)Person).GetShortDescription();
    }

	public string GetLongDescription()
    {
        return ((IInfoObject)Person).GetLongDescription();
    }

	public string GetDebugDesc()
    {
        return ((IInfoObject)Person).GetDebugDesc();
    }

    public bool DetailsSelected()
    {
        return ((IInfoObject)Person).DetailsSelected();
    }

    public void DetailsDeselected()
    {
        ((IInfoObject)Person).DetailsDeselected();
    }

    public Vector3 GetPosition()
    {
        return ((IInfoObject)Person).GetPosition();
    }
    #endregion

    /// <summary>
    /// Null-tolerant show or hide for prop objects used by subclasses.
    /// </summary>
    protected void ToggleProp(GameObject prop, bool show)
    {
        if (prop != null)
        {
            prop.SetActive(show);
        }
    }
}
