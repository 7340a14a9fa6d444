/*
 * Runs the city map panel. It opens the map directly in local play; otherwise it waits for a
 * neighbour request, whose reply reaches CityDataArrived and fills the neighbour pins from the
 * returned players. Refresh shows the panel, hides every pin and building, then turns on one slot
 * per accepted neighbour, in order. The instantlyShowLeagues flag set by the leagues button is
 * kept until ShowCityMap can open the league group. FixedUpdate steps the special-patient items
 * while the map is showing, and Update eases the map's ScrollRect toward a target set by
 * ScrollMapToTargetPin.
 */
using System.Collections.Generic;
using DoozyUI;
using UnityEngine;
using UnityEngine.UI;

public class CityUIController : MonoBehaviour
{
    #region Fields

    public UIElement CityUIPanel;
    public bool IsShowingCityMap;
    /// <summary>
    /// Set by the leagues button and cleared only after the league group opens; in local play
    /// without debug, ShowCityMap returns before clearing it, so it stays set.
    /// </summary>
    bool instantlyShowLeagues;

    public CityPlayerDetailsPanel CurrentPlayerHospitalItem;
    public List<MapSpecialPatientItem> SpecialPatientItems;

    /// <summary>
    /// Paired by index with NeighbourBuildings: Refresh uses the same index on both lists, so
    /// NeighbourBuildings needs at least as many entries as this list.
    /// </summary>
    public List<CityPlayerDetailsPanel> NeighbourHospitalItems;
    public List<GameObject> NeighbourBuildings;

    // Leagues
    public LocalLeaderboardPanel LocalLeaderboard;

    /// <summary>
    /// A ScrollRect normalized position, each axis in the range 0 to 1, that UpdateMapScrolling
    /// moves toward while isScrolling is true.
    /// </summary>
    Vector2 scrollTarget;
    bool isScrolling;
    ScrollRect scrollRect;
    #endregion

    #region Unity Methods

    void Awake ()
    {
        for (int i = 0; i < NeighbourHospitalItems.Count; i++)
        {
            // Only the neighbour panels are marked as not the player's own;
            // CurrentPlayerHospitalItem is left as it is.
            NeighbourHospitalItems [i].IsOwnHospital = false;
        }

        isScrolling = false;
        // Takes the first ScrollRect found under the city panel; every later scroll step writes to
        // it.
        scrollRect = CityUIPanel.gameObject.GetComponentInChildren<ScrollRect> ();
    }

    void FixedUpdate ()
    {
        if (!IsShowingCityMap)
        {
            return;
        }

        UpdateSpecialPatients ();
    }

    void Update ()
    {
        UpdateMapScrolling();
    }

    private void UpdateMapScrolling()
    {
        if (isScrolling)
        {
            float dt = Time.deltaTime;
            // The maximum step is dt, so the map moves at most one normalized unit per second;
            // scrolling from (0,0) to (1,0) takes about one second.
            Vector2 newPosition = Vector2.MoveTowards(scrollRect.normalizedPosition, scrollTarget, dt);
            scrollRect.normalizedPosition = newPosition;

            // A squared distance below 0.1*dt*dt means a distance under about 0.32*dt; at dt =
            // 0.02 that is below about 0.0063, and the position then snaps exactly onto the target
            // and scrolling stops.
            if ((scrollTarget - newPosition).sqrMagnitude < 0.1f * dt * dt)
            {
                scrollRect.normalizedPosition = scrollTarget;
                isScrolling = false;
            }
        }
    }

    /// <summary>
    /// Scrolling continues each frame until the target is reached or StopAutoscrolling is called.
    /// </summary>
    public void ScrollMapToTargetPin(Vector2 target)
    {
        scrollTarget = target;
        isScrolling = true;
    }

    public void StopAutoscrolling()
    {
        isScrolling = false;
    }

    #endregion

    #region Button Click Callbacks

    public void ShowCityButtonClicked ()
    {
        if (IsShowingCityMap)
        {
            ToggleVisibility (false);
        }

        else
        {
            RequestCityMap (); 
        }
    }

    public void ShowLeaguesButtonClicked ()
    {
        instantlyShowLeagues = true;
        RequestCityMap ();
    }

    private void RequestCityMap ()
    {
        if (GameStateManager.LocalPlay)
        {
            ShowCityMap ();
        }

        else
        {
            // Nothing is shown here; online, the map opens from CityDataArrived once data comes
            // back.
            NeighbourRequestManager.Instance.RequestCityData ();
        }
    }

    #endregion

    #region Server Responses

    public void CityDataArrived (List<PlayerContainer> neighbours)
    {
        // A null reply is dropped: the map stays closed and any pending leagues flag stays set.
        if (neighbours == null)
        {
            return;
        }

        Refresh (neighbours);

        if (LocalLeaderboard != null)
        {
            LocalLeaderboard.Refresh ();
        }

        // We always want the user to see their own data, or they can't travel to their own hospital
        ShowCityMap ();
    }

    public void NeighbourDataArrived(HospitalContainer container)
    {
        if (container == null)
        {
            return;
        }

        // The map is hidden before the visit starts.
        ToggleVisibility(false);
        GameLoopController.Instance.VisitHospital(container);
    }

    #endregion

    #region Logic

    void ShowCityMap ()
    {
        if (GameStateManager.LocalPlay)
        {
            // Local play has no neighbour data, so Refresh(null) shows only the player's own
            // hospital with every pin hidden; online, CityDataArrived has already called Refresh.
            Refresh(null);
        }

        IsShowingCityMap = true;

        if (instantlyShowLeagues)
        {
            // Local play outside debug leaves the league group closed.
            if (GameStateManager.LocalPlay && !HossimSettings.IsDebug)
            {
                return;
            }

            UIController.Instance.LeaguePanel.ShowLeagueGroup ();
            instantlyShowLeagues = false;
        }
    }

    public void Refresh (List<PlayerContainer> neighbours)
    {
        // The own-hospital panel is rebuilt from the current player on every refresh, before any
        // checks run.
        CurrentPlayerHospitalItem.Init (PlayerContainer.PlayerToContainer (false));
        ToggleVisibility (true);

        // The panel is already visible at this point, so a missing list still leaves the map shown
        // with only the player's own hospital.
        if (NeighbourHospitalItems == null)
        {
            Debug.LogError ("Error: hospital buttons/stats panels not linked to city ui controller!");
            return;
        }
        else
        {
            // Hide the city pins
            for (int i = 0; i < NeighbourHospitalItems.Count; i++)
            {
                NeighbourHospitalItems[i].gameObject.SetActive(false);
                NeighbourBuildings[i].gameObject.SetActive(false);
            }
        }

        // Initialize pin details with each neighbor
        int currentHospitalListIndex = 0;

        if (neighbours != null)
        {
            // Stops when the neighbours run out or the slots are full. For example, with 5
            // neighbours that include the player and 3 slots, the player is skipped, the first
            // three others fill slots 0 to 2, and the last one is dropped.
            for (int i = 0; i < neighbours.Count && currentHospitalListIndex < NeighbourHospitalItems.Count; i++)
            {
                var neighbour = neighbours[i];

                // If the neighbor is null or it's the same as the current player, skip it
                if (neighbour == null || neighbour.PlayerId == PlayerProfile.CurrentPlayer.Id)
                    continue;

                NeighbourHospitalItems[currentHospitalListIndex].Init (neighbour);
                NeighbourBuildings[currentHospitalListIndex].gameObject.SetActive(true);
                currentHospitalListIndex++;
            }
        }
    }

    public void ToggleVisibility (bool show)
    {
        UIUtil.ShowHideUiElement (CityUIPanel, show, false);
        IsShowingCityMap = show;
    }

    public void OnShow ()
    {
        // Stops the camera from drawing anything while the map covers the screen; OnHide restores
        // the mask.
        CameraManager.Instance.CullEverything ();
        UIController.Instance.LeaguePanel.RefreshLeagueButtons ();
    }

    public void OnHide ()
    {
        CameraManager.Instance.ResetCameraCullMask ();

        // Reset the selected item on hide
        CityPlayerDetailsPanel.SelectedDetailsPanel = null;
        // Clears the static selections so that a reopened map starts with nothing selected.
        CityMapPin.SelectedItem = null;
        UIController.Instance.LeaguePanel.ToggleVisibility (false);
    }

    public void UpdateSpecialPatients()
    {
        // Called from FixedUpdate only while IsShowingCityMap is true, so each item advances once
        // per physics tick while the map is up.
        for (int i = 0; i < SpecialPatientItems.Count; i++)
        {
            SpecialPatientItems[i].UpdateStep ();
        }
    }

    #endregion
}
