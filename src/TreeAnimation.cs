/*
 * Drives a tree's tap and swing reactions through Animator triggers and an optional leaf particle
 * burst. Tap plays a jump and clears the swinging flag. Swing starts a run of one to three swings
 * unless one is already in progress, and FinishSwing counts each completed swing down, returning
 * to idle at zero.
 */
using UnityEngine;

public class TreeAnimation : MonoBehaviour, IEnvironmentInteract
{
    public ParticleSystem leafPartycles;

    private Animator animator;
    private int swingCount;
    private bool isSwinging;
    private const string swingTriggerName = "swing";
    private const string idleTriggerName = "idle";
    private const string jumpTriggerName = "jump";

    private void Awake()
    {
        this.animator = GetComponent<Animator>();
    }

    public void Tap()
    {
        Jump();
    }

    private void Jump()
    {
        this.isSwinging = false;
        this.animator.SetTrigger(jumpTriggerName);
        if (this.leafPartycles != null)
            this.leafPartycles.Play();
    }

    public void Swing()
    {
        if (this.isSwinging)
            return;

        this.animator.SetTrigger(swingTriggerName);

        if (this.swingCount <= 0)
        {
            // Integer Random.Range excludes its maximum, so this picks 1, 2 or 3; a count left
            // over after Tap interrupted a run is reused instead of being redrawn.
            this.swingCount = Random.Range(1, 4);
        }

        this.isSwinging = true;

        if (this.leafPartycles != null)
        {
            this.leafPartycles.Play();
        }
    }

    public void FinishSwing()
    {
        // Example: with swingCount 2, the first call leaves 1 and replays the leaves; the second
        // reaches 0 and triggers idle.
        this.swingCount--;

        if (this.swingCount <= 0)
        {
            this.animator.SetTrigger(idleTriggerName);
            this.isSwinging = false;
        }
        else
        {
            if (this.leafPartycles != null)
                this.leafPartycles.Play();
        }
    }
}
