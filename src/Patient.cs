/*
 * Simulates one hospital patient: UpdateStep runs every frame, switches on CurrentPatientState to
 * an admission, idle, queue, blocked or cured-idle step, then applies health and happiness decay
 * and checks for death or leaving. CurrentPatientState, CurrentTargetRoom and CurrentTargetProp
 * are shared by all the handlers, and most handlers hand the patient on by setting a destination
 * and a new state. The next callback, such as ArrivedAtDestination or FinishedQueuingForRoom, then
 * continues from there. Needs go through a PatientNeedController that InitNeeds must create before
 * any need method is called. Blocking decisions go to PatientBlockerManager, and LeaveHospital
 * sends the patient to the entrance, where arrival completes LeftTheHospital.
 */
using System.Collections.Generic;
using UnityEngine;

public class Patient : Person
{
	/// <summary>
	/// Patient-level state kept alongside the base CurrentPersonState; several checks need both,
	/// e.g. RoomInteracting here plus RoomInteracting there means the patient is inside treatment,
	/// while RoomInteracting here alone means still walking to the room. CuredIdle1 and CuredIdle2
	/// are the two timed phases of the pause after a cure.
	/// </summary>
	public enum PatientState
	{
		Waiting,
		Queued,
		RoomInteracting,
		Leaving,
		AwaitingAdmission,
		Blocked,
		CuredIdle1,
		CuredIdle2
	}

	public override PersonType PersonType { get { return PersonType.Patient; } }

	/// <summary>
	/// UpdateStep dispatches on this; ShouldLeaveHospital only acts in Waiting or Queued, and
	/// ShouldDie also in RoomInteracting while the patient is not yet inside the room.
	/// </summary>
	public PatientState CurrentPatientState;

	public PatientClass PatientClass;

	public PatientSubClass PatientSubClass;

	private float health;

	public Illness Illness;

	public int LevelAdmitted;

	public int Difficulty;

	public List<SpecialSymptomType> SpecialSymptoms;

	/// <summary>
	/// Progress record: IsCured looks for the illness's treatment room and HasBeenAdmitted for
	/// Reception. ApplyRoomTreatmentEffects adds every room except Toilet and Cafe, so need rooms
	/// never count as visited.
	/// </summary>
	public HashSet<RoomType> VisitedRooms;

	public List<TreatmentType> TreatmentsReceived;

	/// <summary>
	/// Only read through IsSpecialCured, which ignores it unless the illness is special.
	/// </summary>
	public bool SpecialPatientFinished;

	public TreatmentType CurrentTreatment;

	/// <summary>
	/// For special patients a null value counts as time already up in CheckRemainingPatientTime.
	/// </summary>
	public TimeObject HospitalLeaveTime;

	/// <summary>
	/// Set after LeaveHospital when a medical queue was too long.
	/// </summary>
	public bool IsAngrilyLeaving;

	public PatientVipData VipData;

	/// <summary>
	/// Limits bench happiness to one gain per room queue; EnqueueAtRoom resets it to false.
	/// </summary>
	private bool hasSatDownInCurrentQueue;

	/// <summary>
	/// Starts at zero, so the first idle queued step wanders at once; reset to the wander interval
	/// on each wander and on arrival at the queue.
	/// </summary>
	private float queuedWanderingTimer;

	/// <summary>
	/// Overwritten on every cell walked: the cell if FilthManager reported it was made filthy,
	/// otherwise null.
	/// </summary>
	public GridCell CellMadeFilthy;

	private PatientNeedController needController;

	private PatientBlocker currentBlocker;

	public List<ThoughtType> PatientThoughts = new List<ThoughtType>();

	/// <summary>
	/// Alternates idle decisions: after a need was acted on it turns false, so the next idle
	/// FullAutoIdle skips needs and tries treatment, which sets it back to true.
	/// </summary>
	private bool shouldCheckFullAutoNeeds = true;

	/// <summary>
	/// Placeholder until EnterHospital replaces it with the interval computed from the illness.
	/// </summary>
	private float healthLossTimer = 15f;

	private float happinessLossTimer = HossimSettings.HappinessLossBaseInterval;

	private float curedIdleTimer = HossimSettings.CuredIdleStepDuration;

	public int MaxNeedPropSeekDistance = HossimSettings.MaxNeedPropSeekDistance;

	public int MaxNeedRoomSeekDistance = HossimSettings.MaxNeedRoomSeekDistance;

	/// <summary>
	/// The setter clamps into [MinPatientHealth, MaxHealth], so the subtraction in
	/// LoseHealthOverTime can never take health below the minimum setting.
	/// </summary>
	public float Health
	{
		get { return health; }
		set { health = Mathf.Clamp(value, HossimSettings.MinPatientHealth, MaxHealth); }
	}

	public float MaxHealth
	{
		get { return HossimSettings.MaxPatientHealth; }
	}

	public override float MaxHappiness
	{
		get { return HossimSettings.MaxPatientHappiness; }
	}

	/// <summary>
	/// Null-safe; special-illness patients skip stat decay, death, medical queue abandonment and
	/// normal treatment routing.
	/// </summary>
	public bool IsIllnessSpecial
	{
		get { return Illness != null && Illness.IllnessClass == IllnessClass.Special; }
	}

	/// <summary>
	/// True as soon as the illness's treatment room was recorded, whether or not the diagnosis was
	/// right; IsCuredSuccessfully holds that separately. Requires Illness and VisitedRooms to be
	/// set.
	/// </summary>
	public bool IsCured()
	{
		return VisitedRooms.Contains(Illness.TreatmentRoomType);
	}

	public bool IsSpecialCured()
	{
		if (!IsIllnessSpecial)
			return false;
		return SpecialPatientFinished;
	}

	/// <summary>
	/// Written by Diagnose and passed to PatientManager.PatientFinished when leaving.
	/// </summary>
	public bool IsCuredSuccessfully { get; set; }

	public bool HasBeenAdmitted()
	{
		return VisitedRooms != null && VisitedRooms.Contains(RoomType.Reception);
	}

	/// <summary>
	/// Only patients queued for a medical room (no prop target, not a need room) look for benches;
	/// wheelchair patients never do.
	/// </summary>
	private bool shouldSitDownForCurrentQueue
	{
		get
		{
			return CurrentPatientState == PatientState.Queued
				&& CurrentTargetProp == null
				&& CurrentTargetRoom != null
				&& !IsWheelchairGrandpa()
				&& !RoomDefinition.IsRoomPatientNeedsRelated(CurrentTargetRoom.RoomType);
		}
	}

	public bool IsWalkerGrandma()
	{
		return PatientSubClass == PatientSubClass.OldFemale;
	}

	public bool IsWheelchairGrandpa()
	{
		return PatientSubClass == PatientSubClass.OldMale;
	}

	/// <summary>
	/// After the state step, decay uses UpdateDeltaTime, the same value the steps read, not the
	/// deltaTime argument. Death is tested before leaving, so a non-VIP at zero health dies instead
	/// of walking out. RoomInteracting and Leaving have no step of their own here.
	/// </summary>
	public override void UpdateStep(float deltaTime)
	{
		base.UpdateStep(deltaTime);
		if (CurrentPatientState == PatientState.AwaitingAdmission)
		{
			AwaitingAdmissionStep();
		}
		else if (CurrentPatientState == PatientState.Waiting)
		{
			// A patient blocked here returns early, skipping decay and the death and leave checks
			// for that frame.
			if (PatientBlockerManager.Instance.CheckBlockPatient(this))
			{
				WaitInsideHospital();
				return;
			}
			FullAutoIdle();
		}
		else if (CurrentPatientState == PatientState.Queued)
		{
			QueuedStep();
		}
		else if (CurrentPatientState == PatientState.Blocked)
		{
			BlockedStep();
		}
		else if (CurrentPatientState == PatientState.CuredIdle1 || CurrentPatientState == PatientState.CuredIdle2)
		{
			CuredIdleStep();
		}

		CheckStatsLossOverTime(UpdateDeltaTime);

		if (ShouldDie())
			Die();
		else if (ShouldLeaveHospital())
			LeaveHospital();
	}

	/// <summary>
	/// Keeps the camera on a VIP patient while it is the selected person.
	/// </summary>
	protected override void WalkingStep()
	{
		base.WalkingStep();
		TutorialActionManager.PatientMoved(this, Position);
		if (PatientClass == PatientClass.Vip && GameController.Instance.CurrentPerson == this)
			CameraManager.Instance.AnimateCameraOverTarget(Position, true);
	}

	/// <summary>
	/// Runs only when the patient stands idle or sits; otherwise a walk or interaction is still in
	/// progress.
	/// </summary>
	public void FullAutoIdle()
	{
		if (CheckRemainingPatientTime())
			LeaveHospital();

		if (CurrentPersonState != Person.PersonState.Idle && !IsSittingDown())
			return;

		// A handled need consumes this idle turn; treatment is tried on the next one.
		if (HandleAutoNeeds())
		{
			shouldCheckFullAutoNeeds = false;
			return;
		}

		TryToEnqueueForTreatment();
		shouldCheckFullAutoNeeds = true;
	}

	/// <summary>
	/// While already targeting a reception, it just retries enqueuing every step. Otherwise it
	/// looks for the best reception and, on failure, blocks the patient on Reception and finds a
	/// place to wait.
	/// </summary>
	public void AwaitingAdmissionStep()
	{
		if (CurrentTargetRoom != null && CurrentTargetRoom.RoomType == RoomType.Reception)
		{
			if (CurrentTargetRoom.CanEnqueuePerson(this))
				EnqueueAtRoom(CurrentTargetRoom, -1);
			return;
		}

		Room reception = PatientManager.FindBestRoom(this, RoomType.Reception, null, -1, false);
		if (!EnqueueAtRoom(reception, -1))
		{
			PatientBlockerManager.Instance.BlockPatientSpecificRoom(this, RoomType.Reception);
			WaitInsideHospital();
		}
	}

	private void QueuedStep()
	{
		if (CurrentPatientState != PatientState.Queued)
			return;
		WanderDuringQueue();
	}

	/// <summary>
	/// Moves an idle, standing, queued patient every PatientQueueWanderingInterval: to a suitable
	/// free bench if one exists, otherwise to the first reachable non-room neighbour after a
	/// shuffle, i.e. a random one. With no such neighbour the destination is left as it was.
	/// </summary>
	private void WanderDuringQueue()
	{
		if (CurrentCell == null || CurrentTargetRoom == null)
			return;

		if (IsSittingDown() || CurrentPersonState != Person.PersonState.Idle)
			return;

		queuedWanderingTimer -= UpdateDeltaTime;
		if (queuedWanderingTimer > 0f)
			return;

		Prop bench = LookForBenchNearCurrentRoom();
		if (bench != null)
		{
			GoToProp(bench);
		}
		else
		{
			List<GridCell> neighbours = CurrentCell.GetCellNeighbours(false);
			ListExtensions.Shuffle<GridCell>(neighbours, null);
			for (int i = 0; i < neighbours.Count; i++)
			{
				if (neighbours[i] != null && neighbours[i].IsCurrentlyReachable && !neighbours[i].IsRoomOwned)
				{
					CurrentDestination = neighbours[i];
					break;
				}
			}
		}

		queuedWanderingTimer = HossimSettings.PatientQueueWanderingInterval;
		// During time simulation the timer becomes float.MaxValue, which stops wandering until
		// ArrivedAtTreatmentRoom resets it.
		if (GameStateManager.IsSimulatingTime)
			queuedWanderingTimer = float.MaxValue;
	}

	/// <summary>
	/// Special patients stay blocked until their leave time runs out. Others return to Waiting once
	/// their blocker has been cleared, and the next Waiting step runs the blocker check and
	/// FullAutoIdle again.
	/// </summary>
	public void BlockedStep()
	{
		if (CurrentPatientState != PatientState.Blocked)
			return;

		if (IsIllnessSpecial)
		{
			if (CheckRemainingPatientTime())
				LeaveHospital();
			return;
		}

		if (CurrentBlocker == null)
		{
			FinishPropInteraction();
			CurrentPersonState = Person.PersonState.Idle;
			CurrentPatientState = PatientState.Waiting;
		}
	}

	/// <summary>
	/// Two timed phases: when CuredIdleStepDuration runs out, AllRoomsVisited grants rewards and
	/// phase two starts with CuredIdleStep2Duration; when that runs out the patient leaves.
	/// </summary>
	public void CuredIdleStep()
	{
		if (CurrentPatientState != PatientState.CuredIdle1 && CurrentPatientState != PatientState.CuredIdle2)
			return;

		curedIdleTimer -= UpdateDeltaTime;
		if (curedIdleTimer > 0f)
			return;

		if (CurrentPatientState == PatientState.CuredIdle1)
		{
			AllRoomsVisited();
			CurrentPatientState = PatientState.CuredIdle2;
			curedIdleTimer = HossimSettings.CuredIdleStep2Duration;
		}
		else
		{
			LeaveHospital();
		}
	}

	private void BeginCuredIdle()
	{
		CurrentPatientState = PatientState.CuredIdle1;
		curedIdleTimer = HossimSettings.CuredIdleStepDuration;
		// Fixed yaw of -120 degrees for the cured-idle pose.
		Quaternion rotation = Quaternion.Euler(0f, -120f, 0f);
		ModelController.SetModelRotation(rotation);
	}

	/// <summary>
	/// The health timer runs at a scaled rate (see GetHealthLossTimerDelta) while the happiness
	/// timer runs at real time; each loss resets its own timer.
	/// </summary>
	private void CheckStatsLossOverTime(float deltaTime)
	{
		if (!ShouldCheckStatsLossOverTime())
			return;

		float healthTimerDelta = GetHealthLossTimerDelta(deltaTime);
		healthLossTimer -= healthTimerDelta;
		happinessLossTimer -= deltaTime;

		if (ShouldLoseHealth())
		{
			LoseHealthOverTime();
			if (PatientClass == PatientClass.Vip)
				healthLossTimer = (Illness.HealthLossInterval + 6.5f) / 6f;
			else
				healthLossTimer = PlayerStatsManager.CalculatePatientHealthLossInterval(Illness.HealthLossInterval);
		}

		if (ShouldLoseHappiness())
			LoseHappinessOverTime();
	}

	/// <summary>
	/// No decay while blocked, leaving, inside a treatment room, or with a special illness; a
	/// patient still walking to its treatment room keeps decaying.
	/// </summary>
	private bool ShouldCheckStatsLossOverTime()
	{
		if (CurrentPatientState == PatientState.Blocked || CurrentPatientState == PatientState.Leaving)
			return false;
		if (CurrentPatientState == PatientState.RoomInteracting && CurrentPersonState == Person.PersonState.RoomInteracting)
			return false;
		if (IsIllnessSpecial)
			return false;
		return true;
	}

	private bool ShouldLoseHealth()
	{
		if (!ShouldCheckStatsLossOverTime())
			return false;
		return healthLossTimer <= 0f;
	}

	/// <summary>
	/// The cell modifier is normalised between the min and max settings: at the min the full amount
	/// is lost, at the max half. Example with min 0, max 10, modifier 5: reduction 0.5, loss =
	/// amount * 0.75. Off-grid patients use modifier 0.
	/// </summary>
	private void LoseHealthOverTime()
	{
		float amount = Illness.HealthLossAmount;
		int cellModifier = 0;
		if (CurrentCell != null)
			cellModifier = CurrentCell.HealthLossModifier;

		float reduction = (float)(cellModifier - HossimSettings.MinCellHealthLossReductionModifier)
			/ (float)(HossimSettings.MaxCellHealthLossReductionModifier - HossimSettings.MinCellHealthLossReductionModifier);
		Health -= amount * (1f - 0.5f * reduction);
	}

	/// <summary>
	/// Sitting halves the timer's speed; queuing for a need room sets it to 0.3 and overrides
	/// sitting. Example: one second sitting in a toilet queue advances the timer by 0.3.
	/// </summary>
	private float GetHealthLossTimerDelta(float deltaTime)
	{
		float multiplier = 1f;
		if (IsSittingDown())
			multiplier = 0.5f;
		if (CurrentTargetRoom != null && RoomDefinition.IsRoomPatientNeedsRelated(CurrentTargetRoom.RoomType))
			multiplier = 0.3f;
		return deltaTime * multiplier;
	}

	private bool ShouldLoseHappiness()
	{
		if (!ShouldCheckStatsLossOverTime())
			return false;
		return happinessLossTimer <= 0f;
	}

	/// <summary>
	/// The next interval depends on PatientSubClass; each loss is the flat HappinessLossAmount,
	/// clamped or not by the base Happiness setter.
	/// </summary>
	private void LoseHappinessOverTime()
	{
		happinessLossTimer = PlayerStatsManager.CalculatePatientHappinessLossInterval(PatientSubClass);
		float amount = HossimSettings.HappinessLossAmount;
		Happiness -= amount;
	}

	/// <summary>
	/// Special patients go straight to a special blocker and a waiting spot; everyone else heads
	/// for reception. The health timer is set for both.
	/// </summary>
	public override void EnterHospital()
	{
		if (IsIllnessSpecial)
		{
			PatientBlockerManager.Instance.BlockPatientSpecial(this);
			WaitInsideHospital();
		}
		else
		{
			SeekReceptionRoom();
		}
		IllnessManager.PatientEnteredHospital(this);
		TutorialActionManager.PatientEnteredHospital(this);
		healthLossTimer = PlayerStatsManager.CalculatePatientHealthLossInterval(Illness.HealthLossInterval);
	}

	/// <summary>
	/// Checked in this order: an overlong need-room queue sends the patient back to Waiting in the
	/// hospital, an overlong vending queue only drops the prop, and an overlong medical queue makes
	/// the patient leave angrily. Returns true when the queue was given up.
	/// </summary>
	public bool CheckAbandonQueue()
	{
		if (CheckNeedRoomQueue())
		{
			CurrentPersonState = Person.PersonState.Idle;
			CurrentTargetRoom.DequeuePerson(this);
			CurrentPatientState = PatientState.Waiting;
			CurrentTargetRoom = null;
			FinishPropInteraction();
			return true;
		}

		if (CheckPropQueue())
		{
			FinishPropInteraction();
			return true;
		}

		if (CheckMedicalRoomQueue())
		{
			PatientThoughtManager.Instance.AddThought(CurrentTargetRoom.CenterCell, ThoughtType.LongQueueForMedical, null);
			AddPatientThought(ThoughtType.LongQueueForMedical);
			CurrentTargetRoom.DequeuePerson(this);
			CurrentTargetRoom = null;
			FinishPropInteraction();
			LeaveHospital();
			IsAngrilyLeaving = true;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Only vending machines have a queue length limit here.
	/// </summary>
	private bool CheckPropQueue()
	{
		if (CurrentTargetProp == null)
			return false;

		if (CurrentTargetProp.IsVendingMachine)
		{
			int position = CurrentTargetProp.GetPersonQueuePosition(this);
			if (position > HossimSettings.MaxQueuePositionForNeeds)
			{
				PatientThoughtManager.Instance.AddThought(CurrentTargetProp.CenterCell, ThoughtType.LongQueueForFood, null);
				AddPatientThought(ThoughtType.LongQueueForFood);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Only Cafe and Toilet have limits; giving up a toilet queue also marks the toilet need as
	/// sated unsuccessfully.
	/// </summary>
	private bool CheckNeedRoomQueue()
	{
		if (CurrentTargetRoom == null || !RoomDefinition.IsRoomPatientNeedsRelated(CurrentTargetRoom.RoomType))
			return false;

		int position = CurrentTargetRoom.GetPersonQueuePosition(this);

		if (CurrentTargetRoom.RoomType == RoomType.Cafe)
		{
			if (position > HossimSettings.MaxQueuePositionForNeeds)
			{
				PatientThoughtManager.Instance.AddThought(CurrentTargetRoom.CenterCell, ThoughtType.LongQueueForFood, null);
				AddPatientThought(ThoughtType.LongQueueForFood);
				return true;
			}
			return false;
		}

		if (CurrentTargetRoom.RoomType == RoomType.Toilet)
		{
			if (position > HossimSettings.MaxQueuePositionForNeeds)
			{
				SateNeed(PatientNeedType.Toilet, false);
				PatientThoughtManager.Instance.AddThought(CurrentTargetRoom.CenterCell, ThoughtType.LongQueueForToilet, null);
				AddPatientThought(ThoughtType.LongQueueForToilet);
				return true;
			}
			return false;
		}

		return false;
	}

	/// <summary>
	/// A MaxQueuePositionForMedicalRooms of -1 turns the check off; special patients and VIPs
	/// during the guided tutorial never abandon.
	/// </summary>
	private bool CheckMedicalRoomQueue()
	{
		if (CurrentTargetRoom == null || RoomDefinition.IsRoomPatientNeedsRelated(CurrentTargetRoom.RoomType))
			return false;
		if (IsIllnessSpecial)
			return false;
		if (PatientClass == PatientClass.Vip && TutorialManager.Instance.IsGuidedTutorialActive)
			return false;

		int position = CurrentTargetRoom.GetPersonQueuePosition(this);
		if (HossimSettings.MaxQueuePositionForMedicalRooms == -1)
			return false;
		return position > HossimSettings.MaxQueuePositionForMedicalRooms;
	}

	/// <summary>
	/// Applies only to special patients, and the tutorial can hold them back; a missing leave time
	/// means they leave now.
	/// </summary>
	public bool CheckRemainingPatientTime()
	{
		if (!IsIllnessSpecial)
			return false;
		if (!TutorialActionManager.ShouldSpecialPatientLeaveHospital(this))
			return false;
		if (HospitalLeaveTime == null)
			return true;
		return HospitalLeaveTime.HasFinished;
	}

	/// <summary>
	/// VIPs leave at zero health because ShouldDie excludes them; other patients leave when
	/// happiness reaches zero.
	/// </summary>
	private bool ShouldLeaveHospital()
	{
		if (CurrentPatientState != PatientState.Waiting && CurrentPatientState != PatientState.Queued)
			return false;
		if (PatientClass == PatientClass.Vip && TutorialManager.Instance.IsGuidedTutorialActive)
			return false;
		if (PatientClass == PatientClass.Vip && Health <= 0f)
			return true;
		return Happiness <= 0f;
	}

	/// <summary>
	/// Reports the outcome to PatientManager at once and walks to the entrance; LeftTheHospital
	/// runs later, on arrival, from ArrivedAtDestination.
	/// </summary>
	public void LeaveHospital()
	{
		CurrentPatientState = PatientState.Leaving;
		FinishRoomInteraction();
		CancelPropInteraction();
		CurrentDestination = Hospital.Instance.HospitalEntrance;
		if (CurrentTargetProp != null)
			Debug.LogError("Patient " + GetName() + " still has a target prop when leaving the hospital!!! Target prop: " + CurrentTargetProp.GetDebugDesc());
		PatientManager.PatientFinished(this, IsCuredSuccessfully);
	}

	public override void LeftTheHospital()
	{
		base.LeftTheHospital();
		if (PatientClass == PatientClass.Special || PatientClass == PatientClass.Vip)
			SpecialPatientGenerator.SpecialPatientLeftHospital(this);
	}

	/// <summary>
	/// Needs the global PatientDeath setting; special and VIP patients never die.
	/// </summary>
	public bool ShouldDie()
	{
		if (!HossimSettings.PatientDeath)
			return false;
		if (IsIllnessSpecial || PatientClass == PatientClass.Vip)
			return false;
		if (CurrentPatientState == PatientState.Waiting || CurrentPatientState == PatientState.Queued)
			return Health <= 0f;
		if (CurrentPatientState == PatientState.RoomInteracting && CurrentPersonState != Person.PersonState.RoomInteracting)
			return Health <= 0f;
		return false;
	}

	/// <summary>
	/// Rechecks ShouldDie, then runs LeaveHospital and LeftTheHospital back to back, so a dead
	/// patient is removed without walking out.
	/// </summary>
	public void Die()
	{
		if (!ShouldDie())
			return;
		LeaveHospital();
		PatientManager.PatientDied(this);
		LeftTheHospital();
	}

	/// <summary>
	/// A correct diagnosis unblocks the patient and immediately blocks it again with a manual-cure
	/// dialog, counting toward achievements and quests; a wrong one sends the patient home with
	/// IsCuredSuccessfully false.
	/// </summary>
	public bool Diagnose(IllnessType illnessType)
	{
		bool correct = illnessType == Illness.IllnessType;
		IsCuredSuccessfully = correct;
		if (correct)
		{
			PatientBlockerManager.Instance.TryToUnblockPatient(this);
			PatientBlockerManager.Instance.BlockPatientWithRandomManualCureDialog(this);
			AchievementsManager.Instance.AddProgress(AchievementType.DiagnosePatients, 1);
			QuestManager.PatientDiagnosed();
		}
		else
		{
			LeaveHospital();
		}
		return correct;
	}

	/// <summary>
	/// Rewards are always granted; the heal effect only plays for a successful cure.
	/// </summary>
	public void AllRoomsVisited()
	{
		PatientManager.GrantPatientRewards(this);
		bool healed = IsIllnessSpecial ? IsSpecialCured() : IsCuredSuccessfully;
		if (healed)
			VFXManager.Instance.CreateWorldParticles(Position + new Vector3(-0.3f, 1f, -0.3f), WorldVFXType.PatientHeal);
	}

	/// <summary>
	/// Queue abandonment is tested before the base arrival handling. Arrival at the entrance while
	/// Leaving completes departure, and a cured patient arriving while Waiting starts the
	/// cured-idle sequence.
	/// </summary>
	public override void ArrivedAtDestination()
	{
		if (CheckAbandonQueue())
			return;

		base.ArrivedAtDestination();

		if (CurrentPatientState == PatientState.Leaving)
		{
			LeftTheHospital();
			return;
		}

		if (IsCured() && CurrentPatientState == PatientState.Waiting)
			BeginCuredIdle();
	}

	/// <summary>
	/// For a queued patient, arriving restarts the wander timer and prefers a bench. Without one,
	/// the queue wait is recorded with no prop. A non-queued patient begins treatment once standing
	/// in the room, otherwise walks on to the room's patient cell unless the room is being
	/// relocated.
	/// </summary>
	protected override void ArrivedAtTreatmentRoom()
	{
		if (CurrentPatientState == PatientState.Queued)
		{
			if (CheckAbandonQueue())
				return;

			queuedWanderingTimer = HossimSettings.PatientQueueWanderingInterval;
			if (shouldSitDownForCurrentQueue)
			{
				Prop bench = LookForBenchNearCurrentRoom();
				if (bench != null)
				{
					GoToProp(bench);
					return;
				}
				QueueNeedManager.Instance.PatientWaitedInQueue(this, CurrentTargetRoom, null);
			}
			CurrentPersonState = Person.PersonState.Idle;
			return;
		}

		if (CurrentCell.OwningRoomId == CurrentTargetRoom.ItemId)
		{
			BeginRoomInteraction();
			return;
		}

		if (CurrentTargetRoom.IsBeingRelocated)
			CurrentPersonState = Person.PersonState.Idle;
		else
			CurrentDestination = CurrentTargetRoom.PatientTargetCell;
	}

	public override bool ShouldRemakePath()
	{
		return base.ShouldRemakePath();
	}

	/// <summary>
	/// The owner of the target prop walks back to it and a queued patient waits near it. A blocked
	/// patient, or one whose destination is now room-owned or not prop-free, picks a new waiting
	/// spot. Otherwise CurrentDestination is assigned to itself so the setter runs again with the
	/// same cell.
	/// </summary>
	public override void RemakePath()
	{
		base.RemakePath();
		if (CurrentTargetProp != null)
		{
			if (CurrentTargetProp.InteractingPerson == this)
				GoToProp(CurrentTargetProp);
			else
				WaitNearCurrentProp();
		}
		else if (CurrentPatientState == PatientState.Blocked || CurrentDestination.IsRoomOwned || !CurrentDestination.IsPropFree)
		{
			WaitInsideHospital();
		}
		else
		{
			CurrentDestination = CurrentDestination;
		}
	}

	/// <summary>
	/// After the base has moved the patient off the item, blocked patients find a new waiting spot
	/// and queued ones wait again near their prop or room.
	/// </summary>
	public override bool ScatterFromItem(GridItem gridItem)
	{
		bool scattered = base.ScatterFromItem(gridItem);
		if (scattered)
		{
			if (CurrentPatientState == PatientState.Blocked)
			{
				WaitInsideHospital();
			}
			else if (CurrentPatientState == PatientState.Queued)
			{
				if (CurrentTargetProp != null)
					WaitNearCurrentProp();
				else if (CurrentTargetRoom != null)
					WaitNearCurrentRoom();
			}
		}
		return scattered;
	}

	/// <summary>
	/// Unlike AwaitingAdmissionStep, failure here makes the patient leave instead of being blocked.
	/// </summary>
	public void SeekReceptionRoom()
	{
		Room reception = PatientManager.FindBestRoom(this, RoomType.Reception, null, -1, false);
		if (reception == null)
		{
			LeaveHospital();
			return;
		}
		if (!EnqueueAtRoom(reception, -1))
			LeaveHospital();
	}

	/// <summary>
	/// Wheelchair patients never use benches. Otherwise a random reachable cell within 15 cells (5
	/// while simulating time) is chosen, excluding rooms, room exits, elevators, outside and lobby.
	/// If none qualifies, the destination is left unchanged.
	/// </summary>
	public void WaitInsideHospital()
	{
		Prop bench = null;
		if (!IsWheelchairGrandpa())
			bench = PatientManager.FindFreeBench(this);

		if (bench != null)
		{
			GoToProp(bench);
			return;
		}

		int range = 15;
		if (GameStateManager.IsSimulatingTime)
			range = 5;

		List<GridCell> cells = GridManager.Instance.GetCellsInRange(CurrentCell, range);
		if (cells == null)
			return;

		cells.RemoveAll(cell => !cell.IsCurrentlyReachable || cell.IsRoomOwned || cell.IsRoomExit || cell.IsElevator || cell.IsOutside || cell.IsLobby);
		if (ListExtensions.IsEmpty<GridCell>(cells))
			return;

		int index = Random.Range(0, cells.Count);
		CurrentDestination = cells[index];
	}

	/// <summary>
	/// Tries a bench only when shouldSitDownForCurrentQueue holds; otherwise, or with no bench, a
	/// random cell from the room's reachable neighbourhood is chosen.
	/// </summary>
	public void WaitNearCurrentRoom()
	{
		if (CurrentTargetRoom == null)
			return;

		Prop bench = null;
		if (shouldSitDownForCurrentQueue)
		{
			bench = LookForBenchNearCurrentRoom();
			if (bench != null)
				GoToProp(bench);
		}

		if (bench == null)
		{
			List<GridCell> neighbourhood = PathManager.Instance.GetRoomReachableNeighbourhood(CurrentTargetRoom);
			if (neighbourhood == null || neighbourhood.Count == 0)
			{
				Debug.LogWarning("No reachable neighbourhood near room " + CurrentTargetRoom.GetDebugDesc());
				return;
			}
			int index = Random.Range(0, neighbourhood.Count);
			CurrentDestination = neighbourhood[index];
		}
	}

	/// <summary>
	/// Benches allowed by the patient's expected queue quality; returns the first free one in the
	/// order PathManager returns them.
	/// </summary>
	private Prop LookForBenchNearCurrentRoom()
	{
		if (CurrentTargetRoom == null)
			return null;

		int expectedQuality = GetExpectedNeedQuality(PatientNeedType.Queue);
		HashSet<PropType> benchTypes = QueueNeedManager.Instance.GetNeedQualityBenches(expectedQuality);
		if (benchTypes == null)
			return null;

		List<Prop> benches = PathManager.Instance.GetBenchesNearRoom(CurrentTargetRoom);
		if (benches == null || ListExtensions.IsEmpty<Prop>(benches))
			return null;

		for (int i = 0; i < benches.Count; i++)
		{
			Prop bench = benches[i];
			if (bench != null && bench.FreeToInteract && benchTypes.Contains(bench.PropType))
				return bench;
		}
		return null;
	}

	/// <summary>
	/// At reception the patient stands on the exit cell itself; elsewhere it picks a random
	/// reachable non-room neighbour of the exit and falls back to the exit cell.
	/// </summary>
	private void WaitNearRoomExit(Room room)
	{
		if (room == null || room.RoomExit == null)
			return;

		if (room.RoomType == RoomType.Reception)
		{
			CurrentDestination = room.RoomExit;
			return;
		}

		List<GridCell> neighbours = room.RoomExit.GetCellNeighbours(false);
		List<GridCell> candidates = new List<GridCell>(neighbours.Count);
		for (int i = 0; i < neighbours.Count; i++)
		{
			GridCell cell = neighbours[i];
			if (cell == null)
				continue;
			if (cell.IsCurrentlyReachable && !cell.IsRoomOwned)
				candidates.Add(cell);
		}

		if (ListExtensions.IsEmpty<GridCell>(candidates))
		{
			CurrentDestination = room.RoomExit;
			return;
		}

		CurrentDestination = ListExtensions.Choose<GridCell>(candidates, null);
	}

	public override void CellWalkedOver(GridCell cell)
	{
		base.CellWalkedOver(cell);
		AestheticsNeedManager.Instance.PatientWalkedOverCell(this, cell);
		bool madeFilthy = FilthManager.PatientWalkedOverCell(this, cell);
		CellMadeFilthy = madeFilthy ? cell : null;
		if (VipData != null)
			VipData.CellWalkedOver(cell);
	}

	/// <summary>
	/// Any previous prop is released first, and the state is set to Queued after that because
	/// FinishPropInteraction may reset it to Waiting.
	/// </summary>
	public bool EnqueueForProp(Prop prop)
	{
		if (prop == null)
			return false;

		FinishPropInteraction();
		CurrentTargetProp = prop;
		CurrentPatientState = PatientState.Queued;
		CurrentTargetProp.EnqueuePerson(this, -1);
		WaitNearCurrentProp();
		return true;
	}

	/// <summary>
	/// Called when the patient's turn at the prop comes up.
	/// </summary>
	public override void FinishedQueuingForProp(Prop prop)
	{
		if (prop != null)
			GoToProp(prop);
	}

	/// <summary>
	/// When the patient holds the prop: an ongoing bench interaction ends, then the old cell is
	/// restored and the patient walks back to the bench; a non-bench interaction just ends; a
	/// patient still walking re-paths to the prop. A patient only queued for it waits near the new
	/// spot.
	/// </summary>
	public override void CurrentPropMoved()
	{
		if (CurrentTargetProp == null)
			return;

		if (CurrentTargetProp.InteractingPerson == this)
		{
			Prop prop = CurrentTargetProp;
			if (isInteractingWithProp)
			{
				GridCell previousCell = currentCell;
				FinishPropInteraction();
				if (prop.IsBench)
				{
					CurrentCell = previousCell;
					ModelController.ResetModelPosition();
					GoToProp(prop);
				}
			}
			else
			{
				GoToProp(prop);
			}
		}
		else
		{
			WaitNearCurrentProp();
		}
	}

	/// <summary>
	/// A patient queued for a room goes back to waiting near it; otherwise it returns to Waiting.
	/// </summary>
	public override void CurrentPropRemoved()
	{
		FinishPropInteraction();
		if (CurrentTargetRoom != null && CurrentPatientState == PatientState.Queued)
			WaitNearCurrentRoom();
		else
			CurrentPatientState = PatientState.Waiting;
	}

	/// <summary>
	/// A seated queue wait is reported with the prop; bench happiness is granted only once per
	/// queue.
	/// </summary>
	public override void BeginPropInteraction()
	{
		base.BeginPropInteraction();
		if (CurrentTargetRoom != null && CurrentPatientState == PatientState.Queued)
			QueueNeedManager.Instance.PatientWaitedInQueue(this, CurrentTargetRoom, CurrentTargetProp);

		if (CurrentTargetProp != null && CurrentTargetProp.IsBench && !hasSatDownInCurrentQueue)
		{
			GainPropHappiness(CurrentTargetProp);
			hasSatDownInCurrentQueue = true;
		}
	}

	/// <summary>
	/// Dequeues before the base call clears the target. Ending a non-bench interaction returns the
	/// patient to Waiting, while leaving a bench keeps the current state, so a queued patient stays
	/// queued.
	/// </summary>
	public override void FinishPropInteraction()
	{
		if (CurrentTargetProp != null)
			CurrentTargetProp.DequeuePerson(this);

		bool wasUsingNonBench = CurrentTargetProp != null && !CurrentTargetProp.IsBench;
		base.FinishPropInteraction();
		if (wasUsingNonBench)
			CurrentPatientState = PatientState.Waiting;
	}

	/// <summary>
	/// Patients in a room are left alone; a patient queued for a room goes back to waiting near it.
	/// </summary>
	protected override void CancelPropInteraction()
	{
		base.CancelPropInteraction();
		if (CurrentPatientState == PatientState.RoomInteracting)
			return;
		if (CurrentPatientState == PatientState.Queued && CurrentTargetRoom != null)
			WaitNearCurrentRoom();
	}

	/// <summary>
	/// Vending machines give happiness and count as satisfying the drinks need.
	/// </summary>
	public override void InteractedWithProp(Prop prop)
	{
		if (prop == null)
			return;

		base.InteractedWithProp(prop);
		if (prop.IsVendingMachine)
		{
			GainPropHappiness(prop);
			DrinksNeedManager.Instance.PatientHadDrinks(this, DrinksNeedQuality.Drinks);
		}
	}

	private void GainPropHappiness(Prop prop)
	{
		if (prop == null)
			return;

		int happinessGain = PropDefinition.GetPropHappinessOnUseValue(prop.PropType, prop.ModelVariation);
		Happiness += happinessGain;
		VFXManager.Instance.CreateWorldTextParticles(Position + new Vector3(0f, 1f, 0f), WorldVFXType.WorldHappinessUp, happinessGain, 0f, 1f, 0.5f);
	}

	/// <summary>
	/// Picks a random cell within 4 steps of the prop's interaction cell, excluding room cells and
	/// the interaction cell itself, so a waiting patient never picks the spot the user stands on.
	/// </summary>
	public void WaitNearCurrentProp()
	{
		if (CurrentTargetProp == null)
			return;

		List<GridCell> neighbourhood = AStarPathfinder.ReachableNeighbourhood(CurrentTargetProp.CurrentInteractionCell, 4);
		if (neighbourhood == null)
			return;

		neighbourhood.RemoveAll(cell => cell.IsRoomOwned);
		neighbourhood.Remove(CurrentTargetProp.CurrentInteractionCell);
		if (neighbourhood.Count == 0)
			return;

		int index = Random.Range(0, neighbourhood.Count);
		CurrentDestination = neighbourhood[index];
	}

	/// <summary>
	/// Null until InitNeeds runs; every need method below dereferences it.
	/// </summary>
	public PatientNeedController NeedController
	{
		get { return needController; }
		set { needController = value; }
	}

	public PatientNeedController.PatientNeedHolder GetNeedHolder(PatientNeedType need)
	{
		return NeedController.GetNeedHolder(need);
	}

	/// <summary>
	/// Read-modify-write through the controller; any clamping is left to SetNeedValue.
	/// </summary>
	public void UpdateNeed(PatientNeedType need, float delta)
	{
		float current = NeedController.GetNeedValue(need);
		NeedController.SetNeedValue(need, current + delta);
	}

	public bool ShouldHandleNeed(PatientNeedType need)
	{
		return NeedController.ShouldHandleNeed(need);
	}

	public bool IsNeedSated(PatientNeedType need)
	{
		return NeedController.IsNeedSated(need);
	}

	public bool IsNeedSatedSuccessfully(PatientNeedType need)
	{
		return NeedController.IsNeedSatedSuccessfully(need);
	}

	public float GetNeedValue(PatientNeedType need)
	{
		return NeedController.GetNeedValue(need);
	}

	public int GetExpectedNeedQuality(PatientNeedType need)
	{
		return NeedController.GetExpectedNeedQuality(need);
	}

	/// <summary>
	/// Asks the need's manager whether the patient's expected quality makes this need expected.
	/// </summary>
	public bool IsNeedExpected(PatientNeedType need)
	{
		int quality = GetExpectedNeedQuality(need);
		return PatientNeedManager.GetNeedManagerForNeed(need).IsNeedExpected(quality);
	}

	public void SetNeedValue(PatientNeedType need, float value)
	{
		NeedController.SetNeedValue(need, value);
	}

	public void SateNeed(PatientNeedType need, bool success)
	{
		NeedController.SateNeed(need, success);
	}

	public void UnsateNeed(PatientNeedType need)
	{
		NeedController.UnsateNeed(need);
	}

	public void InitNeeds()
	{
		NeedController = new PatientNeedController(this);
	}

	public void UpdatePatientNeeds()
	{
		NeedController.UpdateTimeNeeds();
	}

	/// <summary>
	/// Shuffles the auto-handled needs in place and tries only the first one that should be
	/// handled, returning its result without trying the rest. Special patients skip needs unless
	/// the tutorial allows them.
	/// </summary>
	private bool HandleAutoNeeds()
	{
		if (!shouldCheckFullAutoNeeds)
			return false;
		if (IsIllnessSpecial && !TutorialActionManager.ShouldSpecialPatientHandleNeeds(this))
			return false;

		List<PatientNeedType> autoNeeds = NeedController.AutoHandledNeeds;
		if (autoNeeds == null || ListExtensions.IsEmpty<PatientNeedType>(autoNeeds))
			return false;

		ListExtensions.Shuffle<PatientNeedType>(autoNeeds, null);
		for (int i = 0; i < autoNeeds.Count; i++)
		{
			if (!needController.ShouldHandleNeed(autoNeeds[i]))
				continue;
			return HandleAutoNeed(autoNeeds[i]);
		}
		return false;
	}

	/// <summary>
	/// For each need it tries to find a facility. If none is found but the need is expected, a use
	/// with quality None is reported to that need's manager.
	/// </summary>
	private bool HandleAutoNeed(PatientNeedType needType)
	{
		if (needType == PatientNeedType.Toilet && NeedController.ShouldHandleNeed(PatientNeedType.Toilet))
		{
			if (ToiletNeedManager.PatientSeeksToilet(this))
			{
				AddPatientThought(ThoughtType.GoingToToilet);
				return true;
			}
			if (IsNeedExpected(PatientNeedType.Toilet))
				ToiletNeedManager.Instance.PatientUsedToilet(this, ToiletNeedQuality.None);
			return false;
		}

		if (needType == PatientNeedType.Drinks && NeedController.ShouldHandleNeed(PatientNeedType.Drinks))
		{
			if (DrinksNeedManager.PatientSeeksDrinks(this))
			{
				if (CurrentTargetProp != null)
				{
					ThoughtType thought = ThoughtType.None;
					// Model variations 0, 1 and 2 map to drinks, coffee and snacks thoughts; any
					// other variation adds no thought.
					switch (CurrentTargetProp.ModelVariation)
					{
						case 0:
							thought = ThoughtType.GoingToDrinks;
							break;
						case 1:
							thought = ThoughtType.GoingToCoffee;
							break;
						case 2:
							thought = ThoughtType.GoingToSnacks;
							break;
					}
					if (thought != ThoughtType.None)
						AddPatientThought(thought);
				}
				return true;
			}
			if (IsNeedExpected(PatientNeedType.Drinks))
				DrinksNeedManager.Instance.PatientHadDrinks(this, DrinksNeedQuality.None);
			return false;
		}

		if (needType == PatientNeedType.Cafe && NeedController.ShouldHandleNeed(PatientNeedType.Cafe))
		{
			if (CafeNeedManager.PatientSeeksCafe(this))
			{
				AddPatientThought(ThoughtType.GoingToCafe);
				return true;
			}
			if (IsNeedExpected(PatientNeedType.Cafe))
				CafeNeedManager.Instance.PatientUsedCafe(this, CafeNeedQuality.None);
			return false;
		}

		return false;
	}

	/// <summary>
	/// Duplicates are skipped unless MultipleSameThoughtsAllowed, and unknown thought types are
	/// ignored. Happiness changes by the modifier as adjusted for the patient class, while the
	/// floating text shows the unadjusted modifier.
	/// </summary>
	public void AddPatientThought(ThoughtType thoughtType)
	{
		if (!HossimSettings.MultipleSameThoughtsAllowed)
		{
			for (int i = 0; i < PatientThoughts.Count; i++)
			{
				if (PatientThoughts[i] == thoughtType)
					return;
			}
		}

		PatientThoughtManager.PatientThoughtDefinition thought = PatientThoughtManager.GetPatientThought(thoughtType);
		if (thought == null)
			return;

		PatientThoughts.Add(thoughtType);
		float happinessChange = thought.HappinessModifier;
		happinessChange = PatientManager.GetPatientHappinessLoss(happinessChange, PatientClass);
		Happiness += happinessChange;

		if (PersonUIController != null)
			PersonUIController.ShowThoughtBubble(thought.IsPositive, thought.GetThoughtSprite());

		if (thought.HappinessModifier > 0f)
			VFXManager.Instance.CreateWorldTextParticles(Position + new Vector3(0f, 1f, 0f), WorldVFXType.WorldHappinessUp, thought.HappinessModifier, 0f, 1f, 0.5f);

		PatientCommentManager.Instance.SetPatientThoughtComment(this, thoughtType);
	}

	/// <summary>
	/// Special patients are blocked: with a manual-cure dialog if already diagnosed, otherwise by
	/// the special blocker. Others queue for the next room in their illness list, and if that fails
	/// they are blocked on that room type and wait.
	/// </summary>
	public void TryToEnqueueForTreatment()
	{
		if (IsIllnessSpecial)
		{
			if (IsCuredSuccessfully)
				PatientBlockerManager.Instance.BlockPatientWithRandomManualCureDialog(this);
			else
				PatientBlockerManager.Instance.BlockPatientSpecial(this);
			WaitInsideHospital();
			return;
		}

		RoomType nextRoomType = NextRoomToVisit();
		Room room = PatientManager.FindBestRoom(this, nextRoomType, null, -1, false);
		if (room == null || !EnqueueAtRoom(room, -1))
		{
			PatientBlockerManager.Instance.BlockPatientSpecificRoom(this, nextRoomType);
			WaitInsideHospital();
		}
	}

	/// <summary>
	/// A patient out of range releases its prop and walks near the room; one already close targets
	/// its current cell. The bench flag resets for the new queue.
	/// </summary>
	public bool EnqueueAtRoom(Room room, int position = -1)
	{
		if (room == null || !room.CanEnqueuePerson(this))
			return false;

		CurrentTargetRoom = room;
		CurrentPatientState = PatientState.Queued;
		CurrentTargetRoom.EnqueuePerson(this, position);

		if (!CloseEnoughToRoom(CurrentCell, CurrentTargetRoom))
		{
			FinishPropInteraction();
			WaitNearCurrentRoom();
		}
		else
		{
			CurrentDestination = CurrentCell;
		}

		hasSatDownInCurrentQueue = false;
		return true;
	}

	/// <summary>
	/// The room exit cell never counts. A patient whose target prop's interaction cell lies in the
	/// room's neighbourhood also counts as close, so someone on a nearby bench stays put.
	/// </summary>
	private bool CloseEnoughToRoom(GridCell cell, Room room)
	{
		if (room == null || cell == null)
			return false;

		List<GridCell> neighbourhood = PathManager.Instance.GetRoomReachableNeighbourhood(room);
		if (neighbourhood == null || ListExtensions.IsEmpty<GridCell>(neighbourhood))
			return false;
		if (cell.IsRoomExit)
			return false;
		if (neighbourhood.Contains(cell))
			return true;
		if (CurrentTargetProp != null && neighbourhood.Contains(CurrentTargetProp.CurrentInteractionCell))
			return true;
		return false;
	}

	/// <summary>
	/// Returns the first unvisited room in illness order, or the last room once all are visited.
	/// Example: rooms [A, B, C] with A visited gives B. An empty list throws on index -1.
	/// </summary>
	public RoomType NextRoomToVisit()
	{
		int count = Illness.RoomsToVisit.Count;
		for (int i = 0; i < count; i++)
		{
			RoomType roomType = Illness.RoomsToVisit[i];
			if (!VisitedRooms.Contains(roomType))
				return roomType;
		}
		return Illness.RoomsToVisit[count - 1];
	}

	/// <summary>
	/// The patient state becomes RoomInteracting before walking to the room exit;
	/// ArrivedAtTreatmentRoom then moves it inside.
	/// </summary>
	public override void FinishedQueuingForRoom(Room room)
	{
		if (room == null)
			return;

		CurrentPatientState = PatientState.RoomInteracting;
		FinishPropInteraction();
		CurrentTargetRoom = room;
		CurrentDestination = CurrentTargetRoom.RoomExit;
		base.FinishedQueuingForRoom(room);
	}

	/// <summary>
	/// An active slot moves the patient straight to the room's patient cell; otherwise it walks
	/// there. Queued patients re-check distance against their walk target when walking.
	/// </summary>
	public override void CurrentRoomMoved()
	{
		if (CurrentTargetRoom == null)
			return;

		if (CurrentPatientState == PatientState.RoomInteracting)
		{
			if (CurrentRoomSlot != null)
			{
				if (CurrentRoomSlot.IsActive)
				{
					CurrentCell = CurrentTargetRoom.PatientTargetCell;
					CurrentDestination = null;
					PositionModelForRoomInteraction();
				}
				else
				{
					CurrentDestination = CurrentTargetRoom.PatientTargetCell;
				}
			}
		}
		else if (CurrentPatientState == PatientState.Queued)
		{
			GridCell referenceCell = CurrentCell;
			if (CurrentPersonState == Person.PersonState.Walking)
				referenceCell = CurrentDestination;

			if (!CloseEnoughToRoom(referenceCell, CurrentTargetRoom))
			{
				FinishPropInteraction();
				WaitNearCurrentRoom();
			}
		}
	}

	public override void CurrentRoomRemoved()
	{
		CurrentRoomStoppedWorking();
	}

	/// <summary>
	/// The room is kept in a local before FinishRoomInteraction so the exit used later is the room
	/// just left. Diagnosis rooms refresh time-based needs. A cured patient that gets blocked waits
	/// inside; otherwise the patient waits at the exit, where ArrivedAtDestination starts the cured
	/// idle once cured.
	/// </summary>
	public void TreatedAtRoom(RoomType roomType)
	{
		if (CurrentTargetProp != null)
			FinishPropInteraction();

		Room treatmentRoom = CurrentTargetRoom;
		FinishRoomInteraction();
		ApplyRoomTreatmentEffects(roomType);

		if (RoomDefinition.IsRoomDiagnosisRoom(roomType))
			UpdatePatientNeeds();

		bool shouldWait = false;
		if (IsCured() || IsSpecialCured())
		{
			if (PatientBlockerManager.Instance.CheckBlockPatient(this))
				WaitInsideHospital();
			else
				shouldWait = true;
		}
		else
		{
			shouldWait = true;
		}

		if (shouldWait)
		{
			CurrentPatientState = PatientState.Waiting;
			if (treatmentRoom != null)
				WaitNearRoomExit(treatmentRoom);
		}
	}

	/// <summary>
	/// If the room is still active, a patient still in its queue (position other than -1) waits
	/// near it; otherwise it re-enters at position 0 or leaves if refused. If the room is inactive,
	/// the patient drops everything and returns to Waiting, or to AwaitingAdmission if not yet
	/// admitted and not special.
	/// </summary>
	public override void CurrentRoomStoppedWorking()
	{
		if (CurrentTargetRoom == null)
			return;

		base.CurrentRoomStoppedWorking();

		if (CurrentTargetRoom.IsRoomActive)
		{
			ModelController.ResetModelPosition();
			CurrentRoomSlot = null;
			if (CurrentTargetRoom.GetPersonQueuePosition(this) != -1)
			{
				CurrentPatientState = PatientState.Queued;
				WaitNearCurrentRoom();
			}
			else if (!EnqueueAtRoom(CurrentTargetRoom, 0))
			{
				LeaveHospital();
			}
		}
		else
		{
			FinishRoomInteraction();
			CancelPropInteraction();
			if (VisitedRooms.Contains(RoomType.Reception) || IsIllnessSpecial)
				CurrentPatientState = PatientState.Waiting;
			else
				CurrentPatientState = PatientState.AwaitingAdmission;
		}
	}

	/// <summary>
	/// Need rooms only satisfy needs; any other room is recorded as visited, and special illnesses
	/// also get CurrentTreatment applied.
	/// </summary>
	public void ApplyRoomTreatmentEffects(RoomType roomType)
	{
		if (roomType == RoomType.Toilet)
		{
			ToiletNeedManager.Instance.PatientUsedToilet(this, ToiletNeedQuality.Toilet);
		}
		else if (roomType == RoomType.Cafe)
		{
			CafeNeedManager.Instance.PatientUsedCafe(this, CafeNeedQuality.Cafe);
		}
		else
		{
			VisitedRooms.Add(roomType);
			if (IsIllnessSpecial)
				TreatmentManager.ApplyTreatmentToPatient(CurrentTreatment, this);
		}
	}

	public PatientBlocker CurrentBlocker
	{
		get { return currentBlocker; }
		set { currentBlocker = value; }
	}

	public bool CanUnblock()
	{
		if (CurrentBlocker == null)
			return true;
		return CurrentBlocker.CanUnblock(this);
	}

	/// <summary>
	/// With no blocker the patient goes straight back to Waiting. Otherwise the blocker decides,
	/// and on success only the reference is cleared; the patient state is not changed here.
	/// </summary>
	public bool TryToUnblock()
	{
		if (CurrentPatientState != PatientState.Blocked)
			return false;

		if (CurrentBlocker == null)
		{
			CurrentPatientState = PatientState.Waiting;
			CurrentPersonState = Person.PersonState.Idle;
			return true;
		}

		if (CurrentBlocker.Unblock(this))
		{
			CurrentBlocker = null;
			return true;
		}
		return false;
	}

	public override string GetName()
	{
		return Name;
	}

	public override string GetShortDescription()
	{
		string description = PatientClass.ToString() + " ";
		description += Gender.ToString();
		return description;
	}

	/// <summary>
	/// Special and VIP patients use index 0; others use the illness's position in the subclass
	/// list, which is -1 when the illness is not listed.
	/// </summary>
	public override int GetPortraitIndex()
	{
		if (PatientClass == PatientClass.Special || PatientClass == PatientClass.Vip)
			return 0;

		List<IllnessType> illnesses = IllnessManager.GetIllnessesForPatientSubClass(PatientSubClass);
		if (illnesses == null || illnesses.Count == 0)
			return 0;
		return illnesses.IndexOf(Illness.IllnessType);
	}

	public override Sprite GetPortrait()
	{
		return PersonManager.GetPatientPortrait(PatientSubClass, Illness.IllnessType);
	}

	public override string GetLongDescription()
	{
		return GetLongDescriptionString(false);
	}

	public string GetRichDescription()
	{
		return GetLongDescriptionString(true);
	}

	/// <summary>
	/// Rich text wraps room and prop names in yellow. A queued patient with neither target gets an
	/// empty string. A patient leaving over a long medical queue is described with the room it gave
	/// up on: Reception if not yet admitted, otherwise the next room in its list.
	/// </summary>
	private string GetLongDescriptionString(bool richText)
	{
		string description = string.Empty;
		switch (CurrentPatientState)
		{
			case PatientState.Queued:
				if (CurrentTargetRoom != null)
				{
					string roomName = RoomDefinition.GetRoomName(CurrentTargetRoom.RoomType);
					if (richText)
						roomName = UIUtil.GetColoredText(Constants.HexColorYellow, new string[] { roomName });
					description = string.Format(LocalizationManager.GetText("PATIENT_STATUS_QUEUED_TEXT"), roomName);
				}
				else if (CurrentTargetProp != null)
				{
					string propName = PropDefinition.GetPropName(CurrentTargetProp.PropType, CurrentTargetProp.ModelVariation);
					if (richText)
						propName = UIUtil.GetColoredText(Constants.HexColorYellow, new string[] { propName });
					description = string.Format(LocalizationManager.GetText("PATIENT_STATUS_QUEUED_TEXT"), propName);
				}
				break;

			case PatientState.Waiting:
				description = LocalizationManager.GetText("PATIENT_STATUS_WAITING_TEXT");
				break;

			case PatientState.RoomInteracting:
				if (CurrentTargetRoom != null)
				{
					string treatmentRoomName = RoomDefinition.GetRoomName(CurrentTargetRoom.RoomType);
					if (richText)
						treatmentRoomName = UIUtil.GetColoredText(Constants.HexColorYellow, new string[] { treatmentRoomName });

					if (RoomDefinition.IsRoomPatientNeedsRelated(CurrentTargetRoom.RoomType))
						description = string.Format(LocalizationManager.GetText("PATIENT_STATUS_USING_TEXT"), treatmentRoomName);
					else if (CurrentPersonState == Person.PersonState.RoomInteracting)
						description = string.Format(LocalizationManager.GetText("PATIENT_STATUS_INTREATMENT_TEXT"), treatmentRoomName);
					else
						description = string.Format(LocalizationManager.GetText("PATIENT_STATUS_GOINGTREATMENT_TEXT"), treatmentRoomName);
				}
				break;

			case PatientState.CuredIdle1:
				description = LocalizationManager.GetText("PATIENT_STATUS_IDLE1_TEXT");
				break;

			case PatientState.Leaving:
			case PatientState.CuredIdle2:
				if (IsSpecialCured() || IsCured())
				{
					if (IsCuredSuccessfully)
						description = LocalizationManager.GetText("PATIENT_STATUS_CURED_TEXT");
					else
						description = LocalizationManager.GetText("PATIENT_STATUS_NOTCURED_TEXT");
				}
				else if (PatientThoughts.Contains(ThoughtType.LongQueueForMedical))
				{
					RoomType queuedRoomType;
					if (VisitedRooms.Contains(RoomType.Reception))
						queuedRoomType = NextRoomToVisit();
					else
						queuedRoomType = RoomType.Reception;

					string queuedRoomName = RoomDefinition.GetRoomName(queuedRoomType);
					if (richText)
						queuedRoomName = UIUtil.GetColoredText(Constants.HexColorYellow, new string[] { queuedRoomName });
					description = string.Format(LocalizationManager.GetText("PATIENT_STATUS_QUEUETOOLONG_TEXT"), queuedRoomName);
				}
				else
				{
					description = LocalizationManager.GetText("PATIENT_STATUS_LEAVING_TEXT");
				}
				break;

			case PatientState.Blocked:
				if (IsIllnessSpecial)
				{
					if (IsCuredSuccessfully)
						description = LocalizationManager.GetText("PATIENT_STATUS_REQUIRESCURES_TEXT");
					else
						description = LocalizationManager.GetText("PATIENT_STATUS_AWAITINGDIAG_TEXT");
				}
				else if (CurrentBlocker != null)
				{
					if (richText)
						description = string.Format(LocalizationManager.GetText("PATIENT_STATUS_BLOCKEDREASON_TEXT"), CurrentBlocker.GetRichReason(this));
					else
						description = string.Format(LocalizationManager.GetText("PATIENT_STATUS_BLOCKEDREASON_TEXT"), CurrentBlocker.GetReason(this));
				}
				else
				{
					description = LocalizationManager.GetText("PATIENT_STATUS_BLOCKED_TEXT");
				}
				break;

			case PatientState.AwaitingAdmission:
				description = LocalizationManager.GetText("PATIENT_STATUS_ADMISSION_TEXT");
				break;

			default:
				description = CurrentPatientState.ToString();
				break;
		}
		return description;
	}

	public override bool DetailsSelected()
	{
		FixSpecialPatientQueuedState();
		return base.DetailsSelected();
	}

	/// <summary>
	/// Repairs a special patient queued only for a prop that is no longer queueable or no longer
	/// lists it, by releasing the prop and finding a waiting spot.
	/// </summary>
	private void FixSpecialPatientQueuedState()
	{
		if (CurrentPatientState != PatientState.Queued || !IsIllnessSpecial || CurrentTargetProp == null || CurrentTargetRoom != null)
			return;

		if (!CurrentTargetProp.IsQueueable || !CurrentTargetProp.PersonQueue.Contains(this))
		{
			FinishPropInteraction();
			WaitInsideHospital();
		}
	}

	public override void DeletePerson()
	{
		base.DeletePerson();
		PersonManager.RemovePatient(this);
	}
}
