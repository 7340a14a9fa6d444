using System.Collections.Generic;
using UnityEngine;

//Updates that do not concern the game's world. Only for the UI.
public class UIUpdateManager : MonoBehaviour
{
    private List<IUpdateableUIElement> updateElements;
    private bool initialized;
    private static UIUpdateManager instance = null;

    public static UIUpdateManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<UIUpdateManager>();
            }

            return instance;
        }
    }

    private void Awake()
    {
        Init();
    }

    private void Init()
    {
        if (initialized)
        {
            return;
        }

        updateElements = new List<IUpdateableUIElement>();
        initialized = true;
    }

    private void FixedUpdate()
    {
        if (!GameLoopController.ShouldRunUpdate())
        {
            return;
        }

        float worldFrameTime = Time.deltaTime;

        for (int i = 0; i < updateElements.Count; i++)
        {
            if (updateElements[i] != null)
            {
                updateElements[i].UpdateStep(worldFrameTime);
            }
        }
    }

    /// <summary>
    /// Adds the updateable element. Useful if your update only needs the rendering loop as its boundary.
    /// </summary>
    /// <param name="element">Element.</param>
    public void AddUpdateableElement(IUpdateableUIElement element)
    {
        if (element == null)
        {
            return;
        }

        updateElements.Add(element);
    }

    private void OnDestroy()
    {
        updateElements.Clear();
    }
}
