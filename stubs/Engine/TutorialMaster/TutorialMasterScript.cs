// Stand-in for the HardCodeLab Tutorial Master plug-in: the scene component holding the tutorials
// and their frames, with the events a scene wires to the game's tutorial UI.
using System;
using System.Collections.Generic;
using HardCodeLab;
using UnityEngine;
using UnityEngine.Events;

public class TutorialMasterScript : MonoBehaviour
{
	[Serializable]
	public class tutorialClass
	{
		public List<frameClass> myFrames = new List<frameClass>();
		public bool isComplete, inProgress;
	}

	[Serializable]
	public class frameClass
	{
		public GameObject targetObject;
		public bool detectClicksFromChildren, delaySmallGreenArrow;
		public Vector2 tutorialFramePosition, advisorOffset;
		public float arrowOffset_x, arrowOffset_y;
		public int advisorType;
		public Sprite extraImage;
	}

	public List<tutorialClass> myTutorials = new List<tutorialClass>();
	// Raised when a tutorial starts, when it ends and when a new frame starts (wired in the scene).
	public UnityEvent onTutorialStart = new UnityEvent(), onTutorialEnd = new UnityEvent(), onFrameStart = new UnityEvent();

	/// <summary>The frame being shown.</summary>
	public frameClass frame_data { get; internal set; }

	GameObject arrow;

	void Awake()
	{
		arrow = new GameObject("Tutorial Arrow");
		arrow.transform.SetParent(transform, false);
		arrow.SetActive(false);
	}

	/// <summary>Shows the pointer arrow while a frame with a target plays, and points it there.</summary>
	public void ConfigurePointerArrow()
	{
		arrow.SetActive(TutorialMaster.tutorial.isPlaying && frame_data != null && frame_data.targetObject != null);
		PointArrowAtTarget();
	}

	public void PointArrowAtTarget()
	{
		if (frame_data == null || frame_data.targetObject == null) return;
		arrow.transform.position = frame_data.targetObject.transform.position + new Vector3(frame_data.arrowOffset_x, frame_data.arrowOffset_y, 0f);
	}
}
