// Stand-in for Gamelogic Extensions' MonoBehaviourPool: copies of a prefab made ahead, put to sleep,
// woken when taken and put back to sleep when released.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Gamelogic.Extensions
{
	public class MonoBehaviourPool<T> where T : MonoBehaviour
	{
		readonly T prefab;
		readonly Transform parent;
		readonly Action<T> kill, setToSleep, wakeUp;
		readonly List<T> sleeping = new List<T>(), awake = new List<T>();

		public MonoBehaviourPool(T prefab, int initialCount, Action<T> kill, Action<T> setToSleep, Action<T> wakeUp, Transform parent)
		{
			this.prefab = prefab; this.kill = kill; this.setToSleep = setToSleep; this.wakeUp = wakeUp; this.parent = parent;
			IncCapacity(initialCount);
		}

		public bool IsObjectAvailable { get { return sleeping.Count > 0; } }

		public void IncCapacity(int increment)
		{
			for (int i = 0; i < increment; i++)
			{
				T obj = Object.Instantiate(prefab, parent);
				setToSleep(obj);
				sleeping.Add(obj);
			}
		}

		public T GetNewObject()
		{
			if (sleeping.Count == 0) return null;
			T obj = sleeping[sleeping.Count - 1];
			sleeping.RemoveAt(sleeping.Count - 1);
			awake.Add(obj);
			wakeUp(obj);
			return obj;
		}

		public void ReleaseObject(T obj)
		{
			if (!awake.Remove(obj)) return;
			setToSleep(obj);
			sleeping.Add(obj);
		}

		public void Clear()
		{
			foreach (T obj in sleeping) kill(obj);
			foreach (T obj in awake) kill(obj);
			sleeping.Clear();
			awake.Clear();
		}
	}
}
