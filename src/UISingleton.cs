/*
 * Base for UI MonoBehaviour singletons. Instance first looks for an object of type T in the scene.
 * If none exists, it instantiates the prefab registered under T's type name into the shared UI
 * container. Awake runs the subclass Init hook and then moves the object to SiblingIndex among its
 * parent's children.
 */
using UnityEngine;

public abstract class UISingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;
    public int SiblingIndex;

    public static T Instance
    {
        get
        {
            lock (_lock)
            {
                if (_instance == null)
                {
                    _instance = (T) FindObjectOfType(typeof (T));

                    // When more than one object of type T exists, the first one found is returned
                    // and nothing is created.
                    if (FindObjectsOfType(typeof (T)).Length > 1)
                    {
                        return _instance;
                    }

                    if (_instance == null)
                    {
                        CreateSingleton();
                    }
                }

                return _instance;
            }
        }
    }

    public static bool DoesInstanceExist()
    {
        return _instance != null;
    }
    
    private static object _lock = new object();

    private static void CreateSingleton()
    {
        MonoBehaviour prefab = UISingletonManager.GetPrefab(typeof (T).ToString());
        if (prefab == null)
        {
            // With no prefab, _instance stays null, so Instance returns null and the next access
            // tries again.
            Debug.LogError("No prefab for " + typeof (T));
            return;
        }
        MonoBehaviour uiSingletonGameObject = (MonoBehaviour)Instantiate(prefab, UISingletonManager.Instance.UIContainer);
        _instance = uiSingletonGameObject.GetComponent<T>();
        _instance.name = "(ui_singleton) " + typeof (T);
    }

    private void Awake()
    {
        Init();
        SetSiblingIndex();
    }

    protected virtual void Init()
    {
    }

    protected virtual void SetSiblingIndex()
    {
        transform.SetSiblingIndex(SiblingIndex);
    }
}
