/*
 * Produces patients in two stages. On a generation timer it builds a PatientContainer with a
 * random illness into a bounded admission queue; on a separate admission timer it dequeues one and
 * turns it into a Patient, if a reception exists and patient limits allow. UpdateStep drives both,
 * from normal play or from HospitalTimeSimulator, which checks SessionGeneratedPatients against
 * its admission cap. Init creates the queue and both timers, so it has to run before UpdateStep.
 * City patient groups skip the queue and arrive one by one at an ambulance spot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PatientGenerator
{	
	private static PatientGenerator instance;
	
	/// <summary>
	/// Created lazily from a GUID hash when first read; NewSeed keeps the seed in RandomSeed.
	/// </summary>
	private System.Random randomGen;
	public int RandomSeed;

	/// <summary>
	/// Generated patients not yet admitted, in first-in first-out order; generation stops while it
	/// holds AdmissionBufferLimit entries.
	/// </summary>
	public Queue<PatientContainer> AdmissionBuffer;

	public TimeObject PatientGenerationTimer;
	public TimeObject HospitalAdmissionTimer;

	/// <summary>
	/// Patients enqueued since the last reset; HospitalTimeSimulator sets it to 0 at the start and
	/// end of a simulation.
	/// </summary>
	public int SessionGeneratedPatients;
	public TimeObject NextDialogTime;

	private float patientGenerationSpeed;
	private float hospitalAdmissionSpeed;

	/// <summary>
	/// Grid cells where patients from city groups are placed.
	/// </summary>
	private Vector2[] ambulanceEntranceSpots = new Vector2[] { new Vector2(18, 12), new Vector2(19, 12) };


	public static PatientGenerator Instance {
		get {
			if(instance == null) {
				instance = new PatientGenerator();
			}
			return instance;
		}
		set {
			instance = value;
		}
	}

	public System.Random RandomGen {
		get {
			if(randomGen == null) {
				NewSeed(System.Guid.NewGuid().GetHashCode());
			}
			return randomGen;
		}
		set {
			randomGen = value;
		}
	}

	public void NewSeed(int seed) {
		RandomGen = new System.Random(seed);
		RandomSeed = seed;
	}

	
	#region =========== Timing
	
	/// <summary>
	/// Delay is uniform between 0.75 and 1.25 times the generation speed; example: speed 40 gives
	/// 30 to 50 s. An existing timer is reused rather than replaced.
	/// </summary>
	public void InitNextPatientGenerationTime() {
		float timeSeconds = UnityEngine.Random.Range(0.75f * patientGenerationSpeed, 1.25f * patientGenerationSpeed);
		DateTime nowDateTime = TimeManager.Now;
		DateTime futureDateTime = TimeManager.GetFutureDateTime(timeSeconds);
		if (PatientGenerationTimer == null) {
			PatientGenerationTimer = new TimeObject(nowDateTime, futureDateTime);
		}
		else {
			PatientGenerationTimer.InitTimer(nowDateTime, futureDateTime);
		}
	}

	/// <summary>
	/// Example: admission speed 20 gives 15 to 25 s, doubled to 30 to 50 s while simulating.
	/// </summary>
	public void InitNextHospitalAdmissionTime() {
		float timeSeconds = UnityEngine.Random.Range(0.75f * hospitalAdmissionSpeed, 1.25f * hospitalAdmissionSpeed);
		if(GameStateManager.IsSimulatingTime) {
			timeSeconds *= 2f; // patients should move "slower"
		}
		DateTime nowDateTime = TimeManager.Now;
		DateTime futureDateTime = TimeManager.GetFutureDateTime(timeSeconds);
		if (HospitalAdmissionTimer == null) {
			HospitalAdmissionTimer = new TimeObject(nowDateTime, futureDateTime);
		}
		else {
			HospitalAdmissionTimer.InitTimer(nowDateTime, futureDateTime);
		}
	}

	/// <summary>
	/// Moves only the end time of each existing timer to now plus the given seconds; timers not yet
	/// created are left alone.
	/// </summary>
	public void PostponePatientGeneratorTime(float seconds) {
		if(PatientGenerationTimer != null) {
			PatientGenerationTimer.EndTime = TimeManager.GetFutureDateTime(seconds);
		}
		if(HospitalAdmissionTimer != null) {
			HospitalAdmissionTimer.EndTime = TimeManager.GetFutureDateTime(seconds);
		}
	}

	#endregion
	
	/// <summary>
	/// With a container, the saved seed and dialog time replace the defaults; without one, a new
	/// random seed is used. The admission queue is rebuilt empty, so anything queued before is
	/// dropped.
	/// </summary>
	public void Init(PatientGeneratorContainer container = null) {
		patientGenerationSpeed = HossimSettings.PatientGenerationSpeed;
		hospitalAdmissionSpeed = HossimSettings.HospitalAdmissionSpeed;
		NextDialogTime = new TimeObject(TimeManager.Now, TimeManager.GetFutureDateTime(HossimSettings.TimeBetweenDialogPatients));

		if (container != null) {
			NewSeed(container.GeneratorSeed);
			NextDialogTime = new TimeObject(TimeManager.Now, TimeManager.UnixTimeStampToDateTime(container.NextDialogPatientTime));
		}
		else {
			NewSeed(System.Guid.NewGuid().GetHashCode());
		}

		InitNextPatientGenerationTime();
		InitNextHospitalAdmissionTime();
		AdmissionBuffer = new Queue<PatientContainer>();
	}

	public void ClearGenerator() {
		if (AdmissionBuffer != null) {
			AdmissionBuffer.Clear();
		}
	}
	
	/// <summary>
	/// Generation runs before admission, so a patient generated in this step can be admitted in the
	/// same step.
	/// </summary>
	public void UpdateStep() {

		if (ShouldGenerateNewPatient()) {
			GeneratePatientIntoBuffer();
		}
		if (ShouldAdmitNextPatient()) {
			AdmitNextPatient();
		}
	}
	
	/// <summary>
	/// Checks run in order: limits, reception, queue, tutorial, simulation cap, then the timer. The
	/// simulation cap compares patients generated, not admitted.
	/// </summary>
	public bool ShouldAdmitNextPatient() {
		if (PatientLimitReached()) {
			return false;
		}
		if (RoomManager.GetPlacedRoomsCount(RoomType.Reception, true) == 0) {
			return false;
		}
		if (AdmissionBuffer.Count == 0) {
			return false;
		}
		if (!TutorialActionManager.ArePatientsEnabled()) {
			return false;
		}
		if (GameStateManager.IsSimulatingTime && SessionGeneratedPatients >= HospitalTimeSimulator.MaxPatientsToAdmit) {
			return false;
		}

		return HospitalAdmissionTimer.HasFinished;
	}

	/// <summary>
	/// Returns null when the queue is empty.
	/// </summary>
	public Patient AdmitNextPatient() {

		// Release a patient from the waiting room
		PatientContainer container = null;

		if (AdmissionBuffer.Count > 0) {
			container = AdmissionBuffer.Dequeue();
		}

		if (container == null) {
			return null;
		}

		Patient patient = AdmitPatientIntoHospital(container);

		return patient;
	}

	/// <summary>
	/// Restarts the admission timer on every admission, including group patients, and records the
	/// admission in both stat trackers.
	/// </summary>
	public Patient AdmitPatientIntoHospital(PatientContainer container) {

		if(container == null) {
			return null;
		}

		container.Init();
		Patient patient = container.CreatePatientFromContainer(false);
		patient.EnterHospital();

		PersonManager.AddPatient(patient);

		InitNextHospitalAdmissionTime();

		HospitalTimeSimulator.PatientAdmitted();
		PlayerStatsManager.PatientAdmitted(patient);

		return patient;
	}

	/// <summary>
	/// A null container enqueues nothing, and the generation timer is not restarted.
	/// </summary>
	public void GeneratePatientIntoBuffer() {
		PatientContainer container = GenerateNextPatient();
		if (container == null) {
			return;
		}
		AdmissionBuffer.Enqueue(container);
		SessionGeneratedPatients++;
		InitNextPatientGenerationTime();
	}

	/// <summary>
	/// Adds count patients directly, ignoring the buffer limit and timers; zero or negative count
	/// adds none.
	/// </summary>
	private void AddPatientsToAdmissionBuffer(int count) {
		for(; count > 0; count--) {
			GeneratePatientIntoBuffer();
		}
	}
	
	public bool ShouldGenerateNewPatient() {
		if (BufferLimitReached()) {
			return false;
		}
		if (!PatientGenerationTimer.HasFinished) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// A null queue counts as full, so nothing is generated before Init.
	/// </summary>
	private bool BufferLimitReached() {
		if (AdmissionBuffer == null) {
			return true;
		}
		int limit = HossimSettings.AdmissionBufferLimit;

		return AdmissionBuffer.Count >= limit;
	}

	/// <summary>
	/// Two limits apply. The hard limit counts every patient; the level limit may leave out blocked
	/// patients. Example: level max 8, 10 patients with 3 blocked and blocked not counted gives 7
	/// &lt; 8, so the limit is not reached.
	/// </summary>
	public bool PatientLimitReached() {
		int patientMaxLevel = GetMaxNumberOfPatients(PlayerProfile.CurrentPlayer.Level);
		int patientMaxSoftLimit = GetAbsoluteMaxNumberOfPatients();

		int patientCount = PersonManager.PatientCount;
		if (patientCount >= patientMaxSoftLimit) {
			return true;
		}

		if (!HossimSettings.BlockedPatientsCountTowardsMax) {
			patientCount -= PatientBlockerManager.Instance.BlockedPatientCount;
		}
		
		return patientCount >= patientMaxLevel;
	}
	
	/// <summary>
	/// Levels past the table's end use its last entry, and negative levels use the first.
	/// </summary>
	public static int GetMaxNumberOfPatients(int playerLevel) {
		playerLevel = Mathf.Clamp(playerLevel, 0, HossimSettings.MaxNumberOfPatientsPerLevel.Length - 1);
		int maxPList = HossimSettings.MaxNumberOfPatientsPerLevel[playerLevel];
		return maxPList;
	}

	/// <summary>
	/// Three times the level maximum, capped at 30; example: 12 gives 36, reduced to 30.
	/// </summary>
	public int GetAbsoluteMaxNumberOfPatients() {
		int singleLevelMax = GetMaxNumberOfPatients(PlayerProfile.CurrentPlayer.Level);
		int hardMax = singleLevelMax * 3;
		hardMax = Mathf.Min(hardMax, 30);
		return hardMax;
	}
	
	public PatientContainer GenerateNextPatient() {
		PatientContainer container = GenerateNextRandomPatientContainer();
		
		return container;
	}
	
	/// <summary>
	/// Tries a blocked patient first and falls back to a treatable one when no blockable illness
	/// exists.
	/// </summary>
	private PatientContainer GenerateNextRandomPatientContainer() {

		PatientContainer patient = null;

		if (ShouldGenerateBlockedIllness()) {
			patient = GenerateBlockedContainer();
		}

		if(patient == null) {
			patient = GenerateNonBlockedContainer();
		}

		return patient;
	}

	/// <summary>
	/// When nothing is fully treatable, a common cold patient is made instead.
	/// </summary>
	public PatientContainer GenerateNonBlockedContainer() {

		List<IllnessType> curablePatients = IllnessManager.GetFullyTreatableIllnesses();
		if (curablePatients == null || curablePatients.IsEmpty()) {
			return DefaultCurableContainer();
		}
		IllnessType curablePatient = curablePatients.Choose();

		PatientContainer container = CreatePatientContainer(curablePatient);
		return container;
	}

	/// <summary>
	/// Chance is 1% while simulating and 5% otherwise, and zero once blocked patients reach
	/// MaxNumberOfBlockedPatients.
	/// </summary>
	public bool ShouldGenerateBlockedIllness() {
		int blockedPatientCount = PatientBlockerManager.Instance.BlockedPatients.Count;
		bool tooManyBlockerPatients = blockedPatientCount >= HossimSettings.MaxNumberOfBlockedPatients;
		if (tooManyBlockerPatients) {
			return false;
		}
		float probability;
		if (GameStateManager.IsSimulatingTime) {
			probability = 0.01f;
		}
		else {
			probability = 0.05f;
		}

		return UnityEngine.Random.value < probability;
	}

	public PatientContainer GenerateBlockedContainer() {

		List<IllnessType> blockableIllnesses = IllnessManager.GetBlockableIllnesses();
		if(blockableIllnesses == null || blockableIllnesses.IsEmpty()) {
			return null;
		}

		IllnessType blockableIllness = blockableIllnesses.Choose();
		PatientContainer container = CreatePatientContainer(blockableIllness);
		return container;
	}

	/// <summary>
	/// While testing, the whole group is admitted at once; otherwise a main-thread coroutine admits
	/// one patient every 2 seconds until GroupCount reaches zero.
	/// </summary>
	public void AdmitPatientGroup(CityPatientGroup group) {
		if (HossimSettings.IsTesting) {
			while (group.GroupCount > 0) {
				CreatePatientFromGroup(group);
			}

		}
		else {
			UnityMainThreadDispatcher.Instance().Enqueue(AdmitPatientsFromGroup(group));
		}
	}

	private IEnumerator AdmitPatientsFromGroup(CityPatientGroup group) {
		while (group.GroupCount > 0) {
			CreatePatientFromGroup(group);
			yield return new WaitForSeconds(2f);
		}
	}


	/// <summary>
	/// Admits a patient with one of the group's illnesses, moves it to one of the two ambulance
	/// spots and rebuilds its path, then lowers GroupCount.
	/// </summary>
	private void CreatePatientFromGroup(CityPatientGroup group) {
		IllnessType iType = group.IllnessTypes.Choose();

		Patient patient = AdmitPatientIntoHospital(CreatePatientContainer(iType));
		patient.CurrentCell = GridManager.Instance.GetGridCell(ambulanceEntranceSpots[UnityEngine.Random.Range(0, ambulanceEntranceSpots.Length)]);
		patient.RemakePath();

		group.GroupCount--;

	}

	private static PatientContainer DefaultCurableContainer() {
		PatientContainer container = CreatePatientContainer(IllnessType.CommonCold);
		return container;
	}

	/// <summary>
	/// When both class and subclass are None, the subclass comes from the illness and the class
	/// from the subclass; otherwise both given values are used as they are. VIP data is added only
	/// when Vip is passed in.
	/// </summary>
	public static PatientContainer CreatePatientContainer(IllnessType illnessType, PatientClass pClass = PatientClass.None, PatientSubClass subclass = PatientSubClass.None) {
		PatientContainer container = new PatientContainer();

		container.ItemId = -1;

		container.IllnessType = illnessType;

		if(pClass == PatientClass.None && subclass == PatientSubClass.None) {
			container.PatientSubClass = IllnessManager.GetPatientSubClassForIllness(illnessType);
			container.PatientClass = PersonManager.GetClassForSubclass(container.PatientSubClass);
		}
		else {
			container.PatientClass = pClass;
			container.PatientSubClass = subclass;
		}

		if (pClass == PatientClass.Vip) {
			container.VipData = new PatientVipDataContainer();
		}

		container.Gender = PersonManager.GetGenderForSubclass(container.PatientSubClass);
		
		container.Info = PersonContainer.GenerateRandomInfo(container.Gender);
		container.Name = PersonContainer.FormName(container.Info);
		
		return container;
	}

	/// <summary>
	/// Regular splits 50/50 between old and regular; Special splits into thirds, e.g. chance 0.7
	/// gives an upper-middle subclass. Any gender other than Male takes the female branch, and an
	/// unlisted class gives RegularMale.
	/// </summary>
	public static PatientSubClass GetRandomPatientSubclass(PatientClass patientClass, PersonGender gender) {

		float chance = UnityEngine.Random.value;
		
		switch (patientClass) {
			case PatientClass.Regular:
				if (gender == PersonGender.Male) {
					if(chance > 0.5f) {
						return PatientSubClass.OldMale;
					}
					return PatientSubClass.RegularMale;
				}
				else {
					if(chance > 0.5f) {
						return PatientSubClass.OldFemale;
					}
					return PatientSubClass.RegularFemale;
				}
			case PatientClass.UpperMiddleClass:
				if(gender == PersonGender.Male) {
					return PatientSubClass.UpperMiddleMale;
				}
				else {
					return PatientSubClass.UpperMiddleFemale;
				}
			case PatientClass.Special:
				if (gender == PersonGender.Male) {
					if(chance > 0.66f) {
						return PatientSubClass.UpperMiddleMale;
					}
					else if(chance > 0.33f) {
						return PatientSubClass.OldMale;
					}
					return PatientSubClass.RegularMale;
				}
				else {
					if(chance > 0.66f) {
						return PatientSubClass.UpperMiddleFemale;
					}
					else if(chance > 0.33f) {
						return PatientSubClass.OldFemale;
					}
					return PatientSubClass.RegularFemale;
				}
			case PatientClass.Rich:
				if(gender == PersonGender.Male) {
					return PatientSubClass.RichMale;
				}
				else {
					return PatientSubClass.RichFemale;
				}
			case PatientClass.Vip:
				if (gender == PersonGender.Male) {
					return PatientSubClass.VipMale;
				}
				else {
					return PatientSubClass.VipFemale;
				}
		}

		return PatientSubClass.RegularMale;
	}
	
	/// <summary>
	/// Values above 0.5 give Male, the rest Female.
	/// </summary>
	public static PersonGender GetRandomGender() {
		float chance = UnityEngine.Random.value;
		if (chance > 0.5f) {
			return PersonGender.Male;
		}
		return PersonGender.Female;
	}
}
