/*
 * Takes its unlock level from LeagueManager and adds the league lock on top of the base level and
 * tutorial checks.
 */
using UnityEngine;

public class LevelLockedLeaguesButton : LevelLockedUIElement
{
	public override int GetUnlockLevel()
	{
		if (LeagueManager.Instance != null)
		{
			return LeagueManager.Instance.MinLeaguePlayerLevel;
		}

		return 0;
	}

	public override bool IsUnlocked()
	{
		if (!base.IsUnlocked())
		{
			return false;
		}

		if (LeagueManager.Instance != null)
		{
			return !LeagueManager.Instance.AreLeaguesLocked;
		}

		// Without a LeagueManager the unlock level reads as 0, but the button stays locked.
		return false;
	}
}
