/*
 * Unlocks once the player reaches the unlock level and the tutorial has progressed far enough.
 */
using UnityEngine;

public class LevelLockedUIElement : LockedUIElement
{
    [SerializeField]
    private int requiredLevel;

    [SerializeField]
    private int requiredTutorialId;

    [SerializeField]
    private int requiredTutorialFrame;

    [SerializeField]
    private bool tutorialMustBeActive;

	public override bool IsUnlocked()
	{
		var level = PlayerProfile.CurrentPlayer.Level;

		// CHECK LEVEL FIRST
		if (level < this.GetUnlockLevel())
		{
			return false;
		}

		// THEN CHECK TUTORIAL
		var tutorialId = TutorialManager.Instance.CurrentTutorialIndex;

		// Before the required tutorial
		if (tutorialId < this.requiredTutorialId)
		{
			return false;
		}

		// At the required tutorial.
		if (tutorialId == this.requiredTutorialId)
		{
		    if (this.tutorialMustBeActive && TutorialManager.Instance.IsGuidedTutorialActive == false)
		    {
		        return false;
		    }

		    // Example: with requiredTutorialId 3 and requiredTutorialFrame 2, tutorial 3 at frame
		    // 1 is locked, frame 2 unlocks, and tutorial 4 unlocks at any frame.
		    return TutorialManager.Instance.CurrentTutorialFrame >= this.requiredTutorialFrame;
		}

		// Past the required tutorial
		return true;
	}

	/// <summary>
	/// Virtual so subclasses can take the level from elsewhere, as the leagues button does.
	/// </summary>
	public virtual int GetUnlockLevel()
	{
		return this.requiredLevel;
	}
}
