// Stand-in for DOTween Pro's DOTweenAnimation component (DG.Tweening): a played animation jumps to
// its end on the next frame and then runs its onComplete listeners.
using UnityEngine;
using UnityEngine.Events;

namespace DG.Tweening
{
	public class DOTweenAnimation : MonoBehaviour
	{
		public UnityEvent onComplete = new UnityEvent();
		bool playing, complete;
		int playedFrame;

		public void DOPlay()
		{
			if (playing || complete) return;
			playing = true;
			playedFrame = Time.frameCount;
			PlayerLoop.Updating += Tick;
		}

		public void DOPause() { Halt(); }
		public void DORewind() { Halt(); complete = false; }
		public void DORestart(bool fromHere = false) { DORewind(); DOPlay(); }

		void Halt()
		{
			if (playing) PlayerLoop.Updating -= Tick;
			playing = false;
		}

		void Tick()
		{
			if (destroyed) { Halt(); return; }
			if (Time.frameCount <= playedFrame) return;
			Halt();
			complete = true;
			onComplete.Invoke();
		}
	}
}
