/*
 * Loads Unity prefabs from Resources and keeps a MonoPoolWrapper per kind of object, so callers
 * get pooled instances of rooms, props, prop models, base people, staff models, patient models and
 * treatment slot time displays. Instance builds the single manager on first access and calls
 * InitResources, which sets up grid-item pools and then people pools. Room, prop, base-person,
 * staff and time-display pools are built up front. Prop-model and patient-model pools start empty
 * and are created the first time a getter asks for them. Clear empties the pooled contents but
 * keeps the wrappers and dictionaries in place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PooledResourceManager
{
	/// <summary>
	/// Doctor, Nurse and Handyman each get their own pool, but all three are built from the same
	/// staff base prefab. Patient uses the patient base prefab.
	/// </summary>
	private Dictionary<PersonType, MonoPoolWrapper<MonoPoolObject>> basePeopleObjects;
	/// <summary>
	/// Filled on demand by GetPatientModelByType. A key can map to null when its prefab has no
	/// MonoPoolObject, which is why Clear skips null values.
	/// </summary>
	private Dictionary<PatientModelType, MonoPoolWrapper<MonoPoolObject>> patientModelsByType;
	/// <summary>
	/// Each type holds a list of model variations, and GetStaffModel picks an entry by taking the
	/// variation modulo the list length.
	/// </summary>
	private Dictionary<PersonType, List<MonoPoolWrapper<MonoPoolObject>>> staffModels;

	private MonoPoolWrapper<MonoPoolObject> propObjects;
	private MonoPoolWrapper<MonoPoolObject> roomObjects;
	/// <summary>
	/// One array per PropType, sized by its variation count. Every slot stays null until
	/// GetPropModel first asks for that variation.
	/// </summary>
	private Dictionary<PropType, MonoPoolWrapper<MonoPoolObject>[]> propModels;
	private MonoPoolWrapper<InstantTimeDisplay> timeDisplayObjects;
	/// <summary>
	/// Set once both loading steps finish, so later InitResources calls return without rebuilding
	/// or replacing any pool.
	/// </summary>
	private bool initialized;

	public static PooledResourceManager Instance
	{
		get
		{
			// The first read creates the manager and loads its pools, so every getter can assume
			// the dictionaries exist.
			if (instance == null)
			{
				instance = new PooledResourceManager();
				instance.InitResources();
			}

			return instance;
		}
	}

	private static PooledResourceManager instance = null;

	public PooledResourceManager()
	{
	}

	/// <summary>
	/// InitResources must have run first, because every field read here is null before then. Null
	/// slots in the prop-model arrays and null patient entries are skipped, since those pools may
	/// never have been created.
	/// </summary>
	public void Clear()
	{
		roomObjects.ClearPool();
		propObjects.ClearPool();

		foreach (var pools in propModels.Values)
		{
			for (var i = 0; i < pools.Length; i++)
			{
				if (pools[i] != null)
					pools[i].ClearPool();
			}
		}

		foreach (var basePeoplePool in basePeopleObjects.Values)
		{
			basePeoplePool.ClearPool();
		}

		foreach (var patientModelPool in patientModelsByType.Values)
		{
			if (patientModelPool != null)
				patientModelPool.ClearPool();
		}

		foreach (var staffModelPool in staffModels.Values)
		{
			for (var i = 0; i < staffModelPool.Count; i++)
				staffModelPool[i].ClearPool();
		}

		timeDisplayObjects.ClearPool();
	}

	public void InitResources()
	{
		if (initialized)
			return;

		LoadGridItemPrefabs();
		LoadPeoplePrefabs();
		initialized = true;
	}

	#region Grid Items

	public GameObject GetPropBaseObject()
	{
		return propObjects.GetObjectFromPool().gameObject;
	}

	public GameObject GetRoomBaseObject()
	{
		return roomObjects.GetObjectFromPool().gameObject;
	}

	public GameObject GetPatientModel(PatientSubClass subclass)
	{
		var modelType = ResourceOptions.GetSubclassModelType(subclass);
		return GetPatientModelByType(modelType);
	}

	public GameObject GetPatientModelForIllness(IllnessType illness)
	{
		var modelType = ResourceOptions.GetIllnessModelType(illness);
		return GetPatientModelByType(modelType);
	}

	/// <summary>
	/// First tries an existing pool. If there is none, it tries to build one and checks again,
	/// returning null when the folder lookup or the prefab check failed.
	/// </summary>
	private GameObject GetPatientModelByType(PatientModelType modelType)
	{
		if (patientModelsByType.ContainsKey(modelType) && patientModelsByType[modelType] != null)
			return patientModelsByType[modelType].GetObjectFromPool().gameObject;

		InitPatientModelPool(modelType);
		if (patientModelsByType.ContainsKey(modelType) && patientModelsByType[modelType] != null)
			return patientModelsByType[modelType].GetObjectFromPool().gameObject;
		return null;
	}

	public GameObject GetPersonBaseObject(PersonType personType, PersonGender gender)
	{
		// Female doctors are served from the Nurse pools, so a Doctor/Female request and a Nurse
		// request get the same prefabs.
		if (personType == PersonType.Doctor && gender == PersonGender.Female)
			personType = PersonType.Nurse;

		if (basePeopleObjects.ContainsKey(personType))
			return basePeopleObjects[personType].GetObjectFromPool().gameObject;

		Debug.LogError("No gameobject loaded for person type " + personType);
		return null;
	}

	public GameObject GetStaffModel(PersonType personType, PersonGender gender, int modelVariation)
	{
		if (personType == PersonType.Doctor && gender == PersonGender.Female)
			personType = PersonType.Nurse;

		if (staffModels.ContainsKey(personType))
		{
			var modelCount = staffModels[personType].Count;
			// The variation must be zero or more, because C# % keeps the sign. For Handyman, which
			// has 2 models, variation 5 gives 5 % 2 = 1, the second model.
			var staffModelWrapper = staffModels[personType][modelVariation % modelCount];
			return staffModelWrapper.GetObjectFromPool().gameObject;
		}

		Debug.LogError("No staff model loaded for person type " + personType);
		return null;
	}

	public GameObject GetPropModel(PropType propType, int variation)
	{
		if (propModels.ContainsKey(propType))
		{
			var modelArray = propModels[propType];
			// An out-of-range variation is pinned to the array bounds. For example, variation 7
			// with 3 variations becomes 2, and -1 becomes 0.
			variation = Mathf.Clamp(variation, 0, modelArray.Length - 1);
			var modelWrapper = modelArray[variation];

			if (modelWrapper == null)
			{
				// CreatePropModelPool writes into the same array object that modelArray refers to,
				// so reading the slot again returns the new pool.
				CreatePropModelPool(propType, variation);
				modelWrapper = modelArray[variation];
			}

			return modelWrapper.GetObjectFromPool().gameObject;
		}

		Debug.LogError("No prop model loaded for prop type " + propType);
		return null;
	}

	public InstantTimeDisplay GetTimeDisplayObject()
	{
		return timeDisplayObjects.GetObjectFromPool();
	}

	private void LoadGridItemPrefabs()
	{
		CreateRoomResourcePool();
		CreatePropResourcePool();
		CreatePropModelResourcePools();
		CreateTimeDisplayPool();
	}


	private void CreateRoomResourcePool()
	{
		var monoPrefab =
			(Resources.Load("Prefabs/Hospital/Room") as GameObject).GetComponent<MonoPoolObject>();
		// Pre-fills one instance and passes no pool name, unlike the prop-model and people pools.
		roomObjects = new MonoPoolWrapper<MonoPoolObject>(monoPrefab, 1, MonoPoolObject.DefaultSleepAction,
			MonoPoolObject.DefaultAwakeAction, null);
	}

	private void CreatePropResourcePool()
	{
		var monoPrefab =
			(Resources.Load("Prefabs/Hospital/Prop") as GameObject).GetComponent<MonoPoolObject>();
		propObjects = new MonoPoolWrapper<MonoPoolObject>(monoPrefab, 1, MonoPoolObject.DefaultSleepAction,
			MonoPoolObject.DefaultAwakeAction, null);
	}

	/// <summary>
	/// Only sizes the arrays. Loading is deferred to CreatePropModelPool, so prefabs for unused
	/// props are never loaded.
	/// </summary>
	private void CreatePropModelResourcePools()
	{
		propModels = new Dictionary<PropType, MonoPoolWrapper<MonoPoolObject>[]>();
		IEnumerable<PropType> propTypes = EnumUtil.GetValues<PropType>();
		foreach (var type in propTypes)
		{
			var variations = PropDefinition.GetPropVariationsCount(type);
			propModels[type] = new MonoPoolWrapper<MonoPoolObject>[variations];

			for (var i = 0; i < variations; i++)
			{
				propModels[type][i] = null;
			}
		}
	}


	/// <summary>
	/// Throws when the resource is missing or lacks a MonoPoolObject. The pool starts with 0
	/// instances and is named by its resource path.
	/// </summary>
	private void CreatePropModelPool(PropType propType, int variation)
	{
		var propResourceName = PropDefinition.GetPropModelName(propType, variation);

		var roomAsset = Resources.Load(propResourceName) as GameObject;
		if (roomAsset == null)
		{
			throw new Exception("Could not load " + propResourceName);
		}

		var monoPropPrefab = roomAsset.GetComponent<MonoPoolObject>();
		if (monoPropPrefab == null)
			throw new Exception("Could not find MonoPoolObject component on prefab " + propResourceName);

		var poolStartCount = 0;
		var pool = new MonoPoolWrapper<MonoPoolObject>(monoPropPrefab, poolStartCount, MonoPoolObject.DefaultSleepAction,
			MonoPoolObject.DefaultAwakeAction, propResourceName);
		propModels[propType][variation] = pool;
	}

	#endregion

	#region People


	private void LoadPeoplePrefabs()
	{
		CreateBasePersonObjectPools();
		CreateStaffMemberPools();
		CreatePatientModelPools();
	}

	private void CreateBasePersonObjectPools()
	{
		basePeopleObjects = new Dictionary<PersonType, MonoPoolWrapper<MonoPoolObject>>();

		var staffBaseObject =
			(Resources.Load("Prefabs/People/StaffBase") as GameObject).GetComponent<MonoPoolObject>();
		var patientBaseObject =
			(Resources.Load("Prefabs/People/PatientBase") as GameObject).GetComponent<MonoPoolObject>();
		// All four base-person pools share this name.
		var poolName = "BasePeopleObjects";

		basePeopleObjects[PersonType.Patient] = new MonoPoolWrapper<MonoPoolObject>(patientBaseObject, 1,
			MonoPoolObject.DefaultSleepAction,
			MonoPoolObject.DefaultAwakeAction, poolName);

		basePeopleObjects[PersonType.Doctor] = new MonoPoolWrapper<MonoPoolObject>(staffBaseObject, 1,
			MonoPoolObject.DefaultSleepAction,
			MonoPoolObject.DefaultAwakeAction, poolName);
		basePeopleObjects[PersonType.Nurse] = new MonoPoolWrapper<MonoPoolObject>(staffBaseObject, 1,
			MonoPoolObject.DefaultSleepAction,
			MonoPoolObject.DefaultAwakeAction, poolName);
		basePeopleObjects[PersonType.Handyman] = new MonoPoolWrapper<MonoPoolObject>(staffBaseObject, 1,
			MonoPoolObject.DefaultSleepAction,
			MonoPoolObject.DefaultAwakeAction, poolName);
	}

	private void CreateStaffMemberPools()
	{
		staffModels = new Dictionary<PersonType, List<MonoPoolWrapper<MonoPoolObject>>>();
		var doctorMale =
			(Resources.Load("Prefabs/People/Doctor male") as GameObject).GetComponent<MonoPoolObject>();
		// The Doctor list holds only the male model. The female doctor prefab sits under Nurse,
		// which matches the redirect in the getters.
		staffModels[PersonType.Doctor] = new List<MonoPoolWrapper<MonoPoolObject>>()
		{
			new MonoPoolWrapper<MonoPoolObject>(doctorMale, 1, MonoPoolObject.DefaultSleepAction,
				MonoPoolObject.DefaultAwakeAction, "Doctors")
		};

		var doctorFemale =
			(Resources.Load("Prefabs/People/Doctor female") as GameObject).GetComponent<MonoPoolObject>();
		staffModels[PersonType.Nurse] = new List<MonoPoolWrapper<MonoPoolObject>>()
		{
			new MonoPoolWrapper<MonoPoolObject>(doctorFemale, 1, MonoPoolObject.DefaultSleepAction,
				MonoPoolObject.DefaultAwakeAction, "Nurses")
		};

		var handyMale =
			(Resources.Load("Prefabs/People/Handyman") as GameObject).GetComponent<MonoPoolObject>();
		var handyMaleNoGlasses =
			(Resources.Load("Prefabs/People/Handyman glassless") as GameObject).GetComponent<MonoPoolObject>();
		// Handyman is the only type here with two variations, so its modulo index matters.
		staffModels[PersonType.Handyman] = new List<MonoPoolWrapper<MonoPoolObject>>()
		{
			new MonoPoolWrapper<MonoPoolObject>(handyMale, 1, MonoPoolObject.DefaultSleepAction,
				MonoPoolObject.DefaultAwakeAction, "Handymen"),
			new MonoPoolWrapper<MonoPoolObject>(handyMaleNoGlasses, 1, MonoPoolObject.DefaultSleepAction,
				MonoPoolObject.DefaultAwakeAction, "Handymen")
		};
	}

	private void CreatePatientModelPools()
	{
		// Left empty on purpose, because patient model pools are created per model type on first
		// request.
		patientModelsByType = new Dictionary<PatientModelType, MonoPoolWrapper<MonoPoolObject>>();
	}

	private void InitPatientModelPool(PatientModelType modelType)
	{
		// When no folder is known, it logs through CrashManager and adds no entry, so the caller
		// returns null.
		var modelFolder = ResourceOptions.GetPatientModelFolder(modelType);
		if (modelFolder == null)
		{
			CrashManager.LogException("LoadingException",
				"No patient model folder exists for model " + modelType);
			return;
		}

		var pool = CreatePatientModelPool(modelFolder);
		patientModelsByType[modelType] = pool;
	}

	private MonoPoolWrapper<MonoPoolObject> CreatePatientModelPool(string modelName)
	{
		var modelPath = "Prefabs/People/Patients/Models/";
		var loadingString = modelPath + modelName;
		var patientObject = Resources.Load(loadingString) as GameObject;
		var monoPatientPrefab = patientObject.GetComponent<MonoPoolObject>();
		if (monoPatientPrefab == null)
		{
			CrashManager.LogException("LoadingException", "No patient model could be found at " + modelName);
			return null;
		}


		var poolStartCount = 0;
		var pool = new MonoPoolWrapper<MonoPoolObject>(monoPatientPrefab, poolStartCount,
			MonoPoolObject.DefaultSleepAction,
			MonoPoolObject.DefaultAwakeAction, modelName);
		return pool;
	}

	#endregion

	private void CreateTimeDisplayPool()
	{
		var monoPrefab = (Resources.Load("Prefabs/Hospital/TreatmentSlotDisplay") as GameObject).GetComponent<InstantTimeDisplay>();
		// The lambdas give MonoPoolObject's default sleep and awake actions the
		// Action<InstantTimeDisplay> type that this wrapper takes.
		Action<InstantTimeDisplay> wrappedSleepAction = (target) => MonoPoolObject.DefaultSleepAction(target);
		Action<InstantTimeDisplay> wrappedAwakeAction = (target) => MonoPoolObject.DefaultAwakeAction(target);
		timeDisplayObjects = new MonoPoolWrapper<InstantTimeDisplay>(monoPrefab, 1, wrappedSleepAction, wrappedAwakeAction, null);
	}
}
