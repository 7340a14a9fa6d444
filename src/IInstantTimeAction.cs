using UnityEngine;

/// <summary>
/// A timed action that can be finished at once for a cost, shown by an InstantTimeDisplay.
/// </summary>
public interface IInstantTimeAction
{
    void ExecuteInstantAction();

    Sprite GetDisplayIcon();

    int GetInstantActionCost();

    float GetRemainingTime();

    float GetTotalTime();

    bool CanBeInstant();

    bool ShouldDisplayUI();
}
