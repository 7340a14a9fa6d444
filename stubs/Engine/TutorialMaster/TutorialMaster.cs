// Stand-in for the HardCodeLab Tutorial Master plug-in's static API: the playing tutorial, its
// frame, and the progress kept in PlayerPrefs. The tutorials and their frames are the
// scene's data (host/ registers them); a tutorial or frame asked for that the scene doesn't hold
// is a blank one (no target, no text position), made when it is first asked for.
#pragma warning disable CS8981 // the plug-in's API names tutorial, frame and data are lower case
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HardCodeLab
{
	public static class TutorialMaster
	{
		static TutorialMasterScript script;

		static List<TutorialMasterScript.tutorialClass> Tutorials
		{
			get { var tm = tutorial.tmObject; return tm != null ? tm.myTutorials : new List<TutorialMasterScript.tutorialClass>(); }
		}

		static void Blanks<T>(List<T> list, int index) where T : new()
		{
			while (list.Count <= index) list.Add(new T());
		}

		public static class tutorial
		{
			public static int id { get; private set; }
			public static bool isPlaying { get; private set; }

			public static TutorialMasterScript tmObject
			{
				// the playing tutorial belongs to the scene's object: a new scene's object plays none yet, at no frame
				get { if (script == null) { script = Object.FindObjectOfType<TutorialMasterScript>(); isPlaying = false; frame.id = 0; } return script; }
			}

			/// <summary>Plays tutorial id from its first frame; with skipIfComplete a completed one is left alone.</summary>
			public static void Start(int id, bool skipIfComplete)
			{
				var list = Tutorials;
				if (id < 0 || tmObject == null) { Debug.LogError("Tutorial Master: there is no tutorial " + id); return; }
				Blanks(list, id);
				if (skipIfComplete && list[id].isComplete) return;
				tutorial.id = id;
				isPlaying = true;
				list[id].inProgress = true;
				frame.Show(0);
				tmObject.onTutorialStart.Invoke();
			}

			/// <summary>Ends the playing tutorial, which then counts as completed.</summary>
			public static void Stop()
			{
				var list = Tutorials;
				if (!isPlaying) return;
				var t = list[id];
				t.isComplete = true;
				t.inProgress = false;
				isPlaying = false;
				data.UpdatePlayerPrefs();
				tmObject.onTutorialEnd.Invoke();
			}

			internal static void Halt() { isPlaying = false; }
		}

		public static class frame
		{
			public static int id { get; internal set; }

			/// <summary>The next frame; after the last one the tutorial ends.</summary>
			public static void Next()
			{
				if (!tutorial.isPlaying) return;
				if (id + 1 < Tutorials[tutorial.id].myFrames.Count) Goto(id + 1);
				else tutorial.Stop();
			}

			public static void Goto(int id)
			{
				Show(id);
				tutorial.tmObject.onFrameStart.Invoke();
			}

			internal static void Show(int id)
			{
				frame.id = id;
				var frames = Tutorials[tutorial.id].myFrames;
				Blanks(frames, id);
				tutorial.tmObject.frame_data = frames[id];
				data.UpdatePlayerPrefs();
			}
		}

		public static class data
		{
			public static int tutorialsCompleted { get { return Tutorials.Count(t => t.isComplete); } }

			static string Key(int i) { return "TutorialMaster_" + i; }
			const string FrameKey = "TutorialMaster_frame";

			/// <summary>Saves each tutorial's state (0 not started, 1 in progress, 2 complete) and the frame shown.</summary>
			public static void UpdatePlayerPrefs()
			{
				var list = Tutorials;
				for (int i = 0; i < list.Count; i++) PlayerPrefs.SetInt(Key(i), list[i].isComplete ? 2 : list[i].inProgress ? 1 : 0);
				PlayerPrefs.SetInt(FrameKey, frame.id);
			}

			/// <summary>Reads each tutorial's state and the frame shown back from PlayerPrefs.</summary>
			public static void AssignData()
			{
				var list = Tutorials;
				while (PlayerPrefs.HasKey(Key(list.Count))) Blanks(list, list.Count);
				for (int i = 0; i < list.Count; i++)
				{
					if (!PlayerPrefs.HasKey(Key(i))) continue;
					int state = PlayerPrefs.GetInt(Key(i));
					list[i].isComplete = state == 2;
					list[i].inProgress = state == 1;
				}
				frame.id = PlayerPrefs.GetInt(FrameKey);
			}

			/// <summary>Forgets all progress: no tutorial playing, none started or completed.</summary>
			public static void Reset()
			{
				tutorial.Halt();
				foreach (var t in Tutorials) t.isComplete = t.inProgress = false;
				UpdatePlayerPrefs();
			}
		}
	}
}
