/*
 * Wraps the static TutorialMaster state (tutorial, frame and data) behind one lazily created
 * object that reports which guided tutorial and frame are running and forwards start, stop and
 * frame changes, except while GameStateManager.IsVisitingHospital is set. On load, Init stores the
 * tutorial to resume and its frame in static fields. InitTutorialState later marks every earlier
 * tutorial complete through SkipTutorialUpTo and passes control to a per-tutorial method that
 * rebuilds panels, camera and game objects around the saved frame before jumping back to it.
 * TutorialFrameStarted, TutorialStarted and TutorialFinished react to frame changes and tutorial
 * boundaries by moving the camera, opening UI, chaining follow-up tutorials and sending analytics
 * events.
 */
using System;
using System.Collections.Generic;
using HardCodeLab;
using UnityEngine;
using UnityEngine.Analytics;


public class TutorialManager
{
    /// <summary>
    /// Built on the first read and kept in the static instance field, so every caller shares one
    /// object and therefore one highlightedRoom.
    /// </summary>
    public static TutorialManager Instance
    {
        get
        {
            if (TutorialManager.instance == null)
            {
                TutorialManager.instance = new TutorialManager();
            }
            return TutorialManager.instance;
        }
    }

    /// <summary>
    /// While a guided tutorial plays this is its id; otherwise it is the completed-tutorials count
    /// from TutorialMaster.data. For example, with three tutorials completed and none playing it
    /// returns 3.
    /// </summary>
    public int CurrentTutorialIndex
    {
        get
        {
            if (this.IsGuidedTutorialActive)
            {
                return TutorialMaster.tutorial.id;
            }
            return TutorialMaster.data.tutorialsCompleted;
        }
    }

    /// <summary>
    /// Returns 0 when no tutorial plays, so a caller can tell frame 0 from no tutorial only by
    /// checking IsGuidedTutorialActive too.
    /// </summary>
    public int CurrentTutorialFrame
    {
        get
        {
            if (this.IsGuidedTutorialActive)
            {
                return TutorialMaster.frame.id;
            }
            return 0;
        }
    }

    public bool IsGuidedTutorialActive
    {
        get
        {
            return TutorialMaster.tutorial.isPlaying;
        }
    }

    /// <summary>
    /// Ids at or past the list count throw the exception below. A negative id passes this check and
    /// reaches the List indexer, which throws ArgumentOutOfRangeException.
    /// </summary>
    public bool WasTutorialInProgress(int id)
    {
        List<TutorialMasterScript.tutorialClass> myTutorials = TutorialMaster.tutorial.tmObject.myTutorials;
        if (id >= myTutorials.Count)
        {
            throw new Exception("Attempted to access tutorial out of range: " + id);
        }
        return myTutorials[id].inProgress;
    }

    /// <summary>
    /// Gives null when no tutorial plays; otherwise the targetObject of the current frame's data in
    /// the TutorialMaster object.
    /// </summary>
    public GameObject GetCurrentTutorialTarget()
    {
        if (!this.IsGuidedTutorialActive)
        {
            return null;
        }
        return TutorialMaster.tutorial.tmObject.frame_data.targetObject;
    }

    /// <summary>
    /// With no tutorial playing this returns true, so child clicks count by default; during a
    /// tutorial the current frame's detectClicksFromChildren flag decides.
    /// </summary>
    public bool ShouldDetectChildClicks()
    {
        return !this.IsGuidedTutorialActive || TutorialMaster.tutorial.tmObject.frame_data.detectClicksFromChildren;
    }

    /// <summary>
    /// Three outcomes: null when no tutorial plays, an empty string when LocalizationManager has no
    /// key for this tutorial and frame, and otherwise the localized text for that key.
    /// </summary>
    public string GetCurrentTutorialText()
    {
        if (!this.IsGuidedTutorialActive)
        {
            return null;
        }
        string tutorialTextKey = LocalizationManager.GetTutorialTextKey(this.CurrentTutorialIndex, this.CurrentTutorialFrame);
        if (tutorialTextKey != null)
        {
            return LocalizationManager.GetText(tutorialTextKey);
        }
        return string.Empty;
    }

    /// <summary>
    /// Returns -1 for an index outside the tutorial list instead of throwing; otherwise the number
    /// of frames, e.g. 17 for a tutorial whose myFrames holds 17 entries.
    /// </summary>
    public int GetTutorialLength(int tutorialIndex)
    {
        if (tutorialIndex < 0 || tutorialIndex >= TutorialMaster.tutorial.tmObject.myTutorials.Count)
        {
            return -1;
        }
        TutorialMasterScript.tutorialClass tutorialClass = TutorialMaster.tutorial.tmObject.myTutorials[tutorialIndex];
        return tutorialClass.myFrames.Count;
    }

    public void Init()
    {
        // The tutorial the player was at (the one in progress, else the next after those completed: the
        // research tutorial plays after the VIP one) and its frame, from Tutorial Master's kept
        // progress, for InitTutorialState to resume it when the hospital has loaded
        TutorialMaster.data.AssignData();
        // FindIndex gives -1 when no tutorial is flagged in progress, which selects the completed
        // count instead.
        int inProgress = TutorialMaster.tutorial.tmObject.myTutorials.FindIndex(t => t.inProgress);
        TutorialManager.LoadedTutId = inProgress >= 0 ? inProgress : TutorialMaster.data.tutorialsCompleted;
        // The bounds test keeps WasTutorialInProgress from throwing when every tutorial is
        // complete: with a list of 9 all done, LoadedTutId is 9 and WasTutActive is false.
        TutorialManager.WasTutActive = TutorialManager.LoadedTutId < TutorialMaster.tutorial.tmObject.myTutorials.Count && this.WasTutorialInProgress(TutorialManager.LoadedTutId);
        // The frame id is read whether or not the loaded tutorial was in progress; the Init
        // methods below use it as the last frame reached, with -1 handled as its own case.
        TutorialManager.LoadedTutFrame = TutorialMaster.frame.id;
    }

    /// <summary>
    /// Clears the loaded id and active flag and TutorialMaster's kept data, but leaves
    /// LoadedTutFrame as it was.
    /// </summary>
    public void Reset()
    {
        TutorialManager.LoadedTutId = 0;
        TutorialManager.WasTutActive = false;
        TutorialMaster.data.Reset();
        TutorialActionManager.Reset();
    }

    /// <summary>
    /// Passing the list count marks every tutorial complete.
    /// </summary>
    public void SkipAllTutorials()
    {
        this.SkipTutorialUpTo(TutorialMaster.tutorial.tmObject.myTutorials.Count);
    }

    /// <summary>
    /// Rewrites the complete and in-progress flags so that exactly the first min(tutId, count)
    /// tutorials are complete and none is in progress, then persists and reloads them. For example,
    /// tutId 3 marks tutorials 0 to 2 complete and clears all later ones.
    /// </summary>
    public void SkipTutorialUpTo(int tutId)
    {
        // While this flag is set, TutorialFinished returns at once, so stopping a playing tutorial
        // here does not chain the next tutorial or send finish analytics.
        HossimSettings.EditorSkipEnabled = true;
        if (!HossimSettings.IsTesting && Application.isEditor)
        {
            Debug.Log("Skipping tutorials up to " + tutId);
        }
        // Every flag is cleared first so tutorials at or after tutId lose any earlier complete or
        // in-progress state, not only those below it.
        for (int i = 0; i < TutorialMaster.tutorial.tmObject.myTutorials.Count; i++)
        {
            TutorialMaster.tutorial.tmObject.myTutorials[i].isComplete = false;
            TutorialMaster.tutorial.tmObject.myTutorials[i].inProgress = false;
        }
        if (TutorialMaster.tutorial.isPlaying)
        {
            TutorialMaster.tutorial.Stop();
        }
        // The count bound keeps a tutId larger than the list, as from SkipAllTutorials, from
        // indexing past the end.
        for (int j = 0; j < TutorialMaster.tutorial.tmObject.myTutorials.Count && j < tutId; j++)
        {
            TutorialMaster.tutorial.tmObject.myTutorials[j].isComplete = true;
            TutorialMaster.tutorial.tmObject.myTutorials[j].inProgress = false;
        }
        // The flags are written out first, then AssignData refreshes TutorialMaster.data, which
        // CurrentTutorialIndex reads when no tutorial plays, as the log line below shows.
        TutorialMaster.data.UpdatePlayerPrefs();
        TutorialMaster.data.AssignData();
        if (!HossimSettings.IsTesting && Application.isEditor)
        {
            Debug.Log("After skipping tutorials, current tutorial is " + this.CurrentTutorialIndex + ", and is active: " + this.IsGuidedTutorialActive);
        }
        HossimSettings.EditorSkipEnabled = false;
    }

    /// <summary>
    /// This and the three frame-control methods below do nothing while
    /// GameStateManager.IsVisitingHospital is set, leaving tutorial progress untouched in that
    /// state.
    /// </summary>
    public void StartTutorial(int id)
    {
        if (GameStateManager.IsVisitingHospital)
        {
            return;
        }
        // The second argument to Start is passed as false on every call in this class.
        TutorialMaster.tutorial.Start(id, false);
    }

    public void StopTutorial()
    {
        if (GameStateManager.IsVisitingHospital)
        {
            return;
        }
        if (TutorialMaster.tutorial.isPlaying)
        {
            TutorialMaster.tutorial.Stop();
        }
    }

    /// <summary>
    /// Also does nothing when no tutorial plays, so it cannot move the frame of a stopped tutorial.
    /// </summary>
    public void NextFrame()
    {
        if (GameStateManager.IsVisitingHospital)
        {
            return;
        }
        if (!this.IsGuidedTutorialActive)
        {
            return;
        }
        TutorialMaster.frame.Next();
    }

    public void GoToFrame(int id)
    {
        if (GameStateManager.IsVisitingHospital)
        {
            return;
        }
        if (!this.IsGuidedTutorialActive)
        {
            return;
        }
        TutorialMaster.frame.Goto(id);
    }

    /// <summary>
    /// Hides the main left and right buttons, then starts tutorial 0 through StartTutorial and its
    /// visiting check.
    /// </summary>
    public void StartFirstTutorial()
    {
        UIController.Instance.ToggleMainLeftRightButtons(false);
        this.StartTutorial(0);
    }

    /// <summary>
    /// Raises experience to one point past PlayerLevels[0] and reputation to 4 when below those
    /// values, and tells the UI the full target amount rather than the difference. For example,
    /// with PlayerLevels[0] at 100 and experience 30, experience becomes 101 and PlayerReceivedExp
    /// gets 101.
    /// </summary>
    public void LevelPlayerForTutorialSkip()
    {
        long requiredExperience = HossimSettings.PlayerLevels[0] + 1L;
        if (PlayerProfile.CurrentPlayer.Experience < requiredExperience)
        {
            PlayerProfile.CurrentPlayer.Experience = requiredExperience;
            UIController.Instance.PlayerReceivedExp(requiredExperience);
        }
        int requiredReputation = 4;
        if (PlayerProfile.CurrentPlayer.Reputation < requiredReputation)
        {
            PlayerProfile.CurrentPlayer.Reputation = requiredReputation;
            UIController.Instance.PlayerReceivedRep(requiredReputation);
        }
    }

    /// <summary>
    /// Needs Init to have run first; otherwise the statics hold their defaults, 0 and false, and
    /// tutorial 0 is rebuilt as inactive. The values are copied into locals before SkipTutorialUpTo
    /// clears every in-progress flag.
    /// </summary>
    public void InitTutorialState()
    {
        int loadedTutId = TutorialManager.LoadedTutId;
        int loadedTutFrame = TutorialManager.LoadedTutFrame;
        bool wasTutActive = TutorialManager.WasTutActive;
        if (wasTutActive)
        {
            Debug.Log("Initializing tutorial " + loadedTutId + " state at frame " + loadedTutFrame);
        }
        else
        {
            Debug.Log("tutorial " + loadedTutId + " was inactive.");
        }
        // Marks every tutorial before the loaded one complete, stops any playing tutorial and
        // clears the loaded one's flags, so the branch below starts from a known state. Ids
        // outside 0 to 8 get only this skip.
        this.SkipTutorialUpTo(loadedTutId);
        if (loadedTutId == 0)
        {
            this.InitFirstTutorial(wasTutActive, loadedTutFrame);
        }
        else if (loadedTutId == 1)
        {
            this.InitTrackPatientTutorial(wasTutActive, loadedTutFrame);
        }
        else if (loadedTutId == 2)
        {
            this.InitClaimCurePatientRewardsTutorial(wasTutActive, loadedTutFrame);
        }
        else if (loadedTutId == 3)
        {
            this.InitHandymanTutorial(wasTutActive, loadedTutFrame);
        }
        else if (loadedTutId == 4)
        {
            this.InitGiveCuresTutorial(wasTutActive, loadedTutFrame);
        }
        else if (loadedTutId == 5)
        {
            this.InitManualCureTutorial(wasTutActive, loadedTutFrame);
        }
        else if (loadedTutId == 6)
        {
            this.InitResearchTutorial(wasTutActive);
        }
        else if (loadedTutId == 7)
        {
            this.InitVipTutorial(wasTutActive);
        }
        else if (loadedTutId == 8)
        {
            this.InitBeautyTutorial(wasTutActive);
        }
    }

    /// <summary>
    /// The VIP tutorial is not resumed: if it was in progress and is still playing, it is stopped.
    /// InitBeautyTutorial below does the same for the beauty tutorial.
    /// </summary>
    private void InitVipTutorial(bool wasTutorialActive)
    {
        if (!wasTutorialActive)
        {
            return;
        }
        if (!this.IsGuidedTutorialActive)
        {
            return;
        }
        this.StopTutorial();
    }

    private void InitBeautyTutorial(bool wasTutorialActive)
    {
        if (!wasTutorialActive)
        {
            return;
        }
        if (!this.IsGuidedTutorialActive)
        {
            return;
        }
        this.StopTutorial();
    }

    /// <summary>
    /// Resumes the research tutorial only if it was in progress, restarting tutorial 6 when needed,
    /// and picks the frame from research state rather than the saved frame.
    /// </summary>
    private void InitResearchTutorial(bool wasTutorialActive)
    {
        if (!wasTutorialActive)
        {
            return;
        }
        if (!this.IsGuidedTutorialActive)
        {
            this.StartTutorial(6);
        }
        ResearchCraftType researchTutorialItem = TutorialManager.ResearchTutorialItem;
        // Once the recipe is discovered, the tutorial ends if no Craft_BoosterTea is in stock;
        // otherwise it reopens the warehouse on the pharma factory view and goes to frame 15.
        if (ResearchCraftManager.Instance.IsRecipeDiscovered(researchTutorialItem))
        {
            if (Warehouse.PlayerWarehouse.GetItemStocks(WarehouseItemType.Craft_BoosterTea) == 0)
            {
                this.StopTutorial();
                return;
            }
            UIController.Instance.WarehouseShopController.ToggleVisibility(true);
            UIController.Instance.WarehouseShopController.ShowPharmaFactory();
            this.GoToFrame(15);
            return;
        }
        else
        {
            // Before discovery the player gets tutorial money when unable to afford the recipe,
            // then the research panel opens at frame 2, or at frame 6 with the tutorial item
            // selected if research is already underway.
            if (!ResearchCraftManager.Instance.CanAffordRecipe(ResearchCraftType.Research_BoosterTea))
            {
                TutorialActionManager.GrantPlayerResearchTutorialMoney();
            }
            UIController.Instance.ResearchUIController.ToggleVisibility(true);
            if (!ResearchCraftManager.Instance.IsResearchUnderway())
            {
                this.GoToFrame(2);
            }
            else
            {
                UIController.Instance.ResearchUIController.ResearchTreePanel.ResearchTreeItemClicked(researchTutorialItem);
                this.GoToFrame(6);
            }
            return;
        }
    }

    /// <summary>
    /// Rebuilds tutorial 0 from the last frame reached and the pharmacy's state; every path either
    /// jumps to a frame and runs TutorialFrameStarted or stops the tutorial.
    /// </summary>
    private void InitFirstTutorial(bool wasActive, int lastFrame)
    {
        // A player who already has experience but no saved frame beyond 0 is taken past every
        // tutorial and levelled by LevelPlayerForTutorialSkip instead of replaying this one.
        if (PlayerProfile.CurrentPlayer.Experience > 0L && lastFrame <= 0)
        {
            this.SkipAllTutorials();
            this.LevelPlayerForTutorialSkip();
            CrashManager.LogException("FirstTutorial", "Player experience is not zero for first tutorial: skipping all tutorials and giving player exp!");
            return;
        }
        // The first placed pharmacy is the room the rest of this method checks; without one the
        // tutorial stops and an exception is logged.
        List<Room> placedRoomsOfType = RoomManager.GetPlacedRoomsOfType(RoomType.Pharmacy);
        if (placedRoomsOfType.Count == 0)
        {
            this.StopTutorial();
            CrashManager.LogException("FirstTutorial", "Player loaded first tutorial, but there is no pharmacy in the hospital!");
            return;
        }
        Room room = placedRoomsOfType[0];
        int targetFrame = -1;
        if (!this.IsGuidedTutorialActive)
        {
            this.StartTutorial(0);
        }
        // Frame 16 is treated as done and ends the tutorial instead of resuming.
        if (lastFrame == 16)
        {
            this.StopTutorial();
            return;
        }
        // With a doctor in the pharmacy, the first active quest of chain TutorialStart decides:
        // the saved frame is kept only if that quest can complete. When no such quest exists or it
        // cannot complete, the tutorial stops.
        if (room.CurrentDoctor != null)
        {
            bool canCompleteQuest = false;
            for (int i = 0; i < QuestManager.ActiveQuests.Count; i++)
            {
                Quest quest = QuestManager.ActiveQuests[i];
                if (quest.ChainType == QuestChainType.TutorialStart)
                {
                    targetFrame = lastFrame;
                    if (quest.CanComplete())
                    {
                        canCompleteQuest = true;
                        break;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            if (!canCompleteQuest)
            {
                this.StopTutorial();
                string exMessage = "Player loaded hire nurse tutorial, Nurse is assigned to pharmacy, but quest cannot be completed!";
                CrashManager.LogException("FirstTutorial", exMessage);
                return;
            }
            // From frame 15 on, the quest panel is reopened so the resumed frame has its panel on
            // screen.
            if (targetFrame >= 15)
            {
                UIController.Instance.QuestUIController.ToggleVisibility(true);
            }
        }
        else if (lastFrame < 0 && StaffManager.Instance.GetInactiveStaffMembersOfType(PersonType.Nurse).Count > 0)
        {
            this.ZoomToFirstRoomOfType(RoomType.Pharmacy, true, false);
            UIController.Instance.RoomStaffUIController.Refresh(0);
            targetFrame = 11;
        }
        else if (lastFrame < 0)
        {
            targetFrame = 7;
            this.ZoomToFirstRoomOfType(RoomType.Pharmacy, false, true);
        }
        else
        {
            // Otherwise the saved frame is kept and the UI it expects is rebuilt by threshold. For
            // example, frame 12 selects the pharmacy (at least 8), refreshes its staff panel (at
            // least 11) and clicks the first inactive nurse if there is one.
            targetFrame = lastFrame;
            if (targetFrame >= 8)
            {
                this.ZoomToFirstRoomOfType(RoomType.Pharmacy, true, false);
            }
            if (targetFrame == 9)
            {
                UIController.Instance.RoomStaffUIController.Refresh(0);
            }
            if (targetFrame == 10)
            {
                // Reads slot 0 of GameController's current room right after the pharmacy was
                // selected through DetailsTapped above.
                RoomStaffSlot roomStaffSlot = GameController.Instance.CurrentRoom.StaffSlots[0];
                UIController.Instance.StaffHiringUIController.ToggleVisibility(true);
                UIController.Instance.StaffHiringUIController.ShowHiringListForSlot(roomStaffSlot);
            }
            if (targetFrame >= 11)
            {
                UIController.Instance.RoomStaffUIController.Refresh(0);
            }
            if (targetFrame == 12 && StaffManager.Instance.GetInactiveStaffMembersOfType(PersonType.Nurse).Count > 0)
            {
                Staff staff = StaffManager.Instance.GetInactiveStaffMembersOfType(PersonType.Nurse)[0];
                UIController.Instance.RoomStaffUIController.StaffSelectionButtonClicked(staff);
            }
        }
        // Still -1 only when a doctor was present and the saved frame was -1, since every other
        // path sets a frame or returns.
        if (targetFrame == -1)
        {
            this.StopTutorial();
            return;
        }
        this.GoToFrame(targetFrame);
        this.TutorialFrameStarted();
    }

    /// <summary>
    /// Restarts tutorial 1 if needed, and hands over to tutorial 2 when a TutorialStart quest with
    /// chain index 1 can already complete.
    /// </summary>
    private void InitTrackPatientTutorial(bool wasActive, int lastFrame)
    {
        if (!this.IsGuidedTutorialActive)
        {
            this.StartTutorial(1);
        }
        for (int i = 0; i < QuestManager.ActiveQuests.Count; i++)
        {
            Quest quest = QuestManager.ActiveQuests[i];
            if (quest.ChainType == QuestChainType.TutorialStart && quest.ChainIndex == 1 && quest.CanComplete())
            {
                this.StopTutorial();
                this.StartTutorial(2);
                return;
            }
        }
        int targetFrame = lastFrame;
        // The first patient in the hospital is given CommonCold if it has another illness.
        if (PersonManager.PatientCount > 0)
        {
            Patient patient = PersonManager.PatientsInHospital[0];
            if (patient.Illness.IllnessType != IllnessType.CommonCold)
            {
                patient.Illness = IllnessManager.GetIllnessByType(IllnessType.CommonCold);
            }
        }
        // At frames 1, 5 and 9 the tutorial moves one frame ahead when slot 0 of the first
        // reception, GP room or pharmacy is already active. For example, frame 5 with an active GP
        // slot resumes at 6.
        if (lastFrame == 1)
        {
            List<Room> placedRoomsOfType = RoomManager.GetPlacedRoomsOfType(RoomType.Reception);
            if (placedRoomsOfType.Count > 0 && placedRoomsOfType[0].TreatmentSlots[0].IsActive)
            {
                targetFrame = 2;
            }
            this.ZoomToFirstRoomOfType(RoomType.Reception, false, false);
        }
        if (lastFrame == 5)
        {
            List<Room> placedGpRooms = RoomManager.GetPlacedRoomsOfType(RoomType.GP);
            if (placedGpRooms.Count > 0 && placedGpRooms[0].TreatmentSlots[0].IsActive)
            {
                targetFrame = 6;
            }
        }
        if (lastFrame == 9)
        {
            List<Room> placedPharmacyRooms = RoomManager.GetPlacedRoomsOfType(RoomType.Pharmacy);
            if (placedPharmacyRooms.Count > 0 && placedPharmacyRooms[0].TreatmentSlots[0].IsActive)
            {
                targetFrame = 10;
            }
        }
        // The camera goes to reception below frame 4, to the GP room from 4 to 7 and to the
        // pharmacy from 8 on; a frame of -1 moves the camera to reception but does not change the
        // frame.
        if (targetFrame < 4)
        {
            this.ZoomToFirstRoomOfType(RoomType.Reception, false, false);
        }
        else if (targetFrame < 8)
        {
            this.ZoomToFirstRoomOfType(RoomType.GP, false, false);
        }
        else
        {
            this.ZoomToFirstRoomOfType(RoomType.Pharmacy, false, false);
        }
        if (targetFrame >= 0)
        {
            this.GoToFrame(targetFrame);
        }
    }

    /// <summary>
    /// Restarts tutorial 2 if needed, reopens the quest panel from frame 3 on and the completion
    /// popup at frame 4, then returns to the saved frame.
    /// </summary>
    private void InitClaimCurePatientRewardsTutorial(bool wasActive, int lastFrame)
    {
        if (!this.IsGuidedTutorialActive)
        {
            this.StartTutorial(2);
        }
        if (lastFrame >= 3)
        {
            UIController.Instance.QuestUIController.ToggleVisibility(true);
        }
        if (lastFrame == 4)
        {
            UIController.Instance.QuestUIController.ShowQuestCompletePopup();
        }
        this.GoToFrame(lastFrame);
    }

    /// <summary>
    /// Resumes the handyman tutorial only if it was in progress. With no saved frame it stops if a
    /// handyman closet is placed or under construction, else starts at frame 0.
    /// </summary>
    private void InitHandymanTutorial(bool wasTutorialActive, int lastFrame)
    {
        if (!wasTutorialActive)
        {
            return;
        }
        if (!this.IsGuidedTutorialActive)
        {
            this.StartTutorial(3);
        }
        if (lastFrame == -1)
        {
            bool hasHandymanCloset = RoomManager.GetPlacedRoomsCount(RoomType.HandymanCloset, false) > 0 || RoomManager.GetConstructionSitesOfType(RoomType.HandymanCloset).Count > 0;
            if (hasHandymanCloset)
            {
                this.StopTutorial();
                return;
            }
            this.GoToFrame(0);
            return;
        }
        else
        {
            int frameID = -1;
            Room room = null;
            // A construction site is preferred over a placed closet; room stays null when neither
            // exists, and SelectRoomAnimateCamera then returns without doing anything.
            if (RoomManager.GetConstructionSitesCount(RoomType.HandymanCloset) > 0)
            {
                room = RoomManager.GetConstructionSitesOfType(RoomType.HandymanCloset)[0];
            }
            else if (RoomManager.GetPlacedRoomsCount(RoomType.HandymanCloset, false) > 0)
            {
                room = RoomManager.GetPlacedRoomsOfType(RoomType.HandymanCloset)[0];
            }
            frameID = lastFrame;
            if (frameID == 3 || frameID == 4)
            {
                UIController.Instance.ShopUIController.ToggleVisibility(true);
                UIController.Instance.ShopUIController.ChangeStoreMode(2);
                if (frameID == 4)
                {
                    UIController.Instance.ShopUIController.ChangeRoomStoreMode(0);
                }
            }
            // At frame 5 placement of a new handyman closet begins again; if BuyNewRoom refuses,
            // the failure is logged and the tutorial stops.
            if (frameID == 5)
            {
                if (!GameController.Instance.BuyNewRoom(RoomType.HandymanCloset))
                {
                    CrashManager.LogException("HandymanTutorial", string.Concat(new object[]
                    {
                        "Could not begin placing handyman closet during frame ",
                        frameID,
                        " of handyman tutorial!"
                    }));
                    this.StopTutorial();
                    return;
                }
                UIController.Instance.UpdateUIState();
            }
            if (frameID >= 6 && frameID < 12)
            {
                this.SelectRoomAnimateCamera(room, true, false);
            }
            // Frame 6 needs the closet; if its construction timer is missing or finished,
            // construction is updated and the tutorial moves on to frame 7.
            if (frameID == 6)
            {
                if (room == null)
                {
                    CrashManager.LogException("HandymanTutorial", "Expected handyman closet under construction, but no construction site was found during frame" + frameID + " of handyman tutorial!");
                    this.StopTutorial();
                    return;
                }
                if (room.ConstructionTimer == null || room.ConstructionTimer.HasFinished)
                {
                    room.UpdateConstruction();
                    frameID = 7;
                }
            }
            if (frameID == 8)
            {
                UIController.Instance.RoomStaffUIController.Refresh(0);
            }
            if (frameID == 9)
            {
                // Reads slot 0 of the current room after frames 6 to 11 selected the closet above.
                RoomStaffSlot roomStaffSlot = GameController.Instance.CurrentRoom.StaffSlots[0];
                UIController.Instance.StaffHiringUIController.ToggleVisibility(true);
                UIController.Instance.StaffHiringUIController.ShowHiringListForSlot(roomStaffSlot);
            }
            if (frameID == 10 || frameID == 11)
            {
                UIController.Instance.RoomStaffUIController.Refresh(0);
            }
            if (frameID == 11 && StaffManager.Instance.GetInactiveStaffMembersOfType(PersonType.Handyman).Count > 0)
            {
                Staff staff = StaffManager.Instance.GetInactiveStaffMembersOfType(PersonType.Handyman)[0];
                UIController.Instance.RoomStaffUIController.StaffSelectionButtonClicked(staff);
            }
            if (frameID == 14)
            {
                UIController.Instance.QuestUIController.ToggleVisibility(true);
            }
            // Frame 15 is treated as the end, so the -1 it becomes stops the tutorial below.
            if (frameID == 15)
            {
                frameID = -1;
            }
            if (frameID != -1)
            {
                this.GoToFrame(frameID);
                this.TutorialFrameStarted();
                return;
            }
            this.StopTutorial();
            return;
        }
    }

    /// <summary>
    /// Resumes the give-cures tutorial only if it was in progress, first finding a patient held by
    /// a PatientItemsDialogBlocker, or creating one when the saved frame is below 12.
    /// </summary>
    private void InitGiveCuresTutorial(bool wasTutorialActive, int lastFrame)
    {
        if (!wasTutorialActive)
        {
            return;
        }
        if (!this.IsGuidedTutorialActive)
        {
            this.StartTutorial(4);
        }
        Patient patient = null;
        PatientItemsDialogBlocker patientItemsDialogBlocker = null;
        for (int i = 0; i < PatientBlockerManager.Instance.BlockedPatientCount; i++)
        {
            Patient blockedPatient = PatientBlockerManager.Instance.BlockedPatients[i];
            if (blockedPatient != null && blockedPatient.CurrentBlocker is PatientItemsDialogBlocker)
            {
                patient = blockedPatient;
                break;
            }
        }
        if (patient == null && lastFrame < 12)
        {
            patient = TutorialManager.CreatePatientForDialogTutorial();
            // On failure the tutorial is left playing and only an exception is logged.
            if (patient == null)
            {
                CrashManager.LogException("GiveCuresTutorialExc", "Could not find nor generate blocked patient for tutorial!");
                return;
            }
            patientItemsDialogBlocker = (patient.CurrentBlocker as PatientItemsDialogBlocker);
        }
        else if (patient != null)
        {
            patientItemsDialogBlocker = (patient.CurrentBlocker as PatientItemsDialogBlocker);
        }
        // Frames 12 and above resume at frame 13.
        if (lastFrame >= 12)
        {
            this.GoToFrame(13);
            this.TutorialFrameStarted();
            return;
        }
        // With no saved frame or one past 8, the frame comes from item state. If the patient's
        // required items are present, the patient's details open at frame 11.
        if (lastFrame == -1 || lastFrame > 8)
        {
            if (patientItemsDialogBlocker.RequiredItemsCheck())
            {
                GameController.Instance.DetailsTapped(patient);
                UIController.Instance.UpdateUIState();
                this.GoToFrame(11);
                return;
            }
            // Otherwise herbal tea in production plus stock decides. For example, 1 in production
            // and 1 in stock make 2, giving frame 10; 1 in production alone gives frame 9; 1 in
            // stock with none in production gives frame 0.
            int herbalTeaInProduction = 0;
            List<WarehouseProductionSlot> productionSlots = Warehouse.PlayerWarehouse.Production.ProductionSlots;
            foreach (WarehouseProductionSlot warehouseProductionSlot in productionSlots)
            {
                if (warehouseProductionSlot != null && warehouseProductionSlot.ItemType == WarehouseItemType.Booster_HerbalTea)
                {
                    herbalTeaInProduction++;
                }
            }
            int itemStocks = Warehouse.PlayerWarehouse.GetItemStocks(WarehouseItemType.Booster_HerbalTea);
            if (herbalTeaInProduction + itemStocks == 2)
            {
                UIController.Instance.WarehouseShopController.ToggleVisibility(true);
                UIController.Instance.WarehouseShopController.ShowProduction();
                this.GoToFrame(10);
            }
            else if (herbalTeaInProduction > 0)
            {
                UIController.Instance.WarehouseShopController.ToggleVisibility(true);
                UIController.Instance.WarehouseShopController.ShowProduction();
                this.GoToFrame(9);
            }
            else
            {
                this.GoToFrame(0);
            }
            return;
        }
        // Frames 0 to 8 keep the saved frame and rebuild its UI: patient alerts at 2, the patient
        // selected at 3 to 5, the production view from 7.
        if (lastFrame == 2)
        {
            UIController.Instance.AdvisorUIController.ShowPatientAlerts();
        }
        if (lastFrame == 3 || lastFrame == 4 || lastFrame == 5)
        {
            this.SelectPersonAnimateCamera(patient);
        }
        if (lastFrame >= 7)
        {
            UIController.Instance.WarehouseShopController.ToggleVisibility(true);
            UIController.Instance.WarehouseShopController.ShowProduction();
        }
        if (lastFrame != -1)
        {
            this.GoToFrame(lastFrame);
            this.TutorialFrameStarted();
        }
    }

    /// <summary>
    /// If any special patient was ever cured, tutorial 5 is started if needed and then stopped;
    /// StopTutorial acts only on a playing tutorial. This runs even when the tutorial was not in
    /// progress.
    /// </summary>
    private void InitManualCureTutorial(bool wasTutorialActive, int lastFrame)
    {
        if (PlayerStatsManager.GetCurrentPlayerStats().SpecialPatientsCured > 0)
        {
            if (!this.IsGuidedTutorialActive)
            {
                this.StartTutorial(5);
            }
            this.StopTutorial();
            return;
        }
        if (!wasTutorialActive)
        {
            return;
        }
        if (!this.IsGuidedTutorialActive)
        {
            this.StartTutorial(5);
        }
        // The special patient in ambulance slot 0 is the one resumed; without a slot or a tracked
        // patient the tutorial stops, and it also stops if that patient is already cured.
        AmbulanceSlot ambulanceSlot = SpecialPatientGenerator.GetGenerator(PatientClass.Special).GetAmbulanceSlot(0);
        if (ambulanceSlot == null)
        {
            Debug.LogError("No ambulance slot found for manual cure tutorial init!");
            this.StopTutorial();
            return;
        }
        Patient trackedPatient = ambulanceSlot.TrackedPatient;
        if (trackedPatient == null)
        {
            Debug.LogError("No special patient found for manual cure tutorial init!");
            this.StopTutorial();
            return;
        }
        if (trackedPatient.IsSpecialCured())
        {
            this.StopTutorial();
            return;
        }
        int targetFrame = lastFrame;
        GameController.Instance.DetailsTapped(trackedPatient);
        if (targetFrame == 2)
        {
            UIController.Instance.UpdateUIState();
        }
        if (targetFrame >= 3)
        {
            UIController.Instance.ManualCureUIController.ToggleVisibility(true);
            UIController.Instance.ManualCureUIController.Refresh();
        }
        // A patient who has already received the cough treatment resumes at frame 12. The cough
        // node is selected when the patient has a target room or has not yet received that
        // treatment.
        bool showTextBubble = trackedPatient.TreatmentsReceived.Contains(TreatmentType.Cough);
        if (trackedPatient.CurrentTargetRoom != null || !showTextBubble)
        {
            UIController.Instance.ManualCureUIController.BodyPanel.SelectNodeWithSymptom(SpecialSymptomType.Cough);
        }
        if (showTextBubble)
        {
            targetFrame = 12;
        }
        this.GoToFrame(targetFrame);
    }

    /// <summary>
    /// Runs frame-specific set-up for the current tutorial and frame; it does nothing when no
    /// tutorial plays.
    /// </summary>
    public void TutorialFrameStarted()
    {
        if (!this.IsGuidedTutorialActive)
        {
            return;
        }
        // In tutorial 0, frames 3 to 7 highlight reception, the GP room or the pharmacy; the
        // returned room is kept so the next SelectRoomAnimateCamera call can deselect it.
        if (this.CurrentTutorialIndex == 0)
        {
            if (this.CurrentTutorialFrame == 3)
            {
                this.highlightedRoom = this.ZoomToFirstRoomOfType(RoomType.Reception, false, true);
            }
            else if (this.CurrentTutorialFrame == 4)
            {
                this.highlightedRoom = this.ZoomToFirstRoomOfType(RoomType.GP, false, true);
            }
            else if (this.CurrentTutorialFrame == 5 || this.CurrentTutorialFrame == 6 || this.CurrentTutorialFrame == 7)
            {
                this.highlightedRoom = this.ZoomToFirstRoomOfType(RoomType.Pharmacy, false, true);
            }
        }
        else if (this.CurrentTutorialIndex == 4)
        {
            // At frame 6 of tutorial 4 the patient dialog closes, the camera moves to the
            // warehouse world button and zooms to one above the minimum level, and every
            // production slot that is not available is claimed.
            if (this.CurrentTutorialFrame == 6)
            {
                UIController.Instance.PatientDialogPanel.ToggleVisibility(false);
                GameController.Instance.RevertToIdle();
                UIController.Instance.UpdateUIState();
                GameObject warehouseShopWorldButton = UIController.Instance.WarehouseShopController.WarehouseShopWorldButton;
                if (warehouseShopWorldButton != null)
                {
                    CameraManager.Instance.AnimateCameraOverTarget(warehouseShopWorldButton.transform.position, false);
                }
                CameraManager.Instance.AnimateCameraZoom(HossimSettings.MinZoomLevel + 1f, 1f);
                List<WarehouseProductionSlot> productionSlots = Warehouse.PlayerWarehouse.Production.ProductionSlots;
                for (int i = 0; i < productionSlots.Count; i++)
                {
                    WarehouseProductionSlot warehouseProductionSlot = productionSlots[i];
                    if (warehouseProductionSlot != null && !warehouseProductionSlot.IsAvailable)
                    {
                        warehouseProductionSlot.ClaimItem(true);
                    }
                }
            }
        }
        else if (this.CurrentTutorialIndex == 5)
        {
            // At frame 1 of tutorial 5 the first special patient is selected and centred; with
            // none in the hospital the tutorial ends.
            if (this.CurrentTutorialFrame == 1)
            {
                if (PersonManager.SpecialPatientCount == 0)
                {
                    Debug.LogError("Couldn't find special patient in hospital, ending tutorial immediately");
                    this.StopTutorial();
                }
                else
                {
                    Patient patient = PersonManager.SpecialPatientsInHospital[0];
                    if (patient != null)
                    {
                        GameController.Instance.DetailsTapped(patient);
                        UIController.Instance.UpdateUIState();
                        CameraManager.Instance.AnimateCameraOverTarget(patient.Position, false);
                    }
                }
            }
        }
        else if (this.CurrentTutorialIndex == 6)
        {
            // In tutorial 6, frame 1 centres the camera on the research button, frame 10 closes
            // the research panel and centres on the mass-cure button, and frame 13 closes the
            // mass-cure panel and centres on the crafting button.
            if (this.CurrentTutorialFrame == 1)
            {
                Vector3 position = UIController.Instance.ResearchUIController.WorldResearchButton.transform.position;
                CameraManager.Instance.AnimateCameraOverTarget(position, false);
            }
            else if (this.CurrentTutorialFrame == 10)
            {
                UIController.Instance.ResearchUIController.ToggleVisibility(false);
                Vector3 position = UIController.Instance.PatientMassCureController.WorldButton.transform.position;
                CameraManager.Instance.AnimateCameraOverTarget(position, false);
            }
            else if (this.CurrentTutorialFrame == 10)
            {
                WarehouseItemType heldItemType = WarehouseItemType.Craft_BoosterTea;
                bool hasBoosterTea = Warehouse.PlayerWarehouse.GetItemStocks(heldItemType) > 0;
                bool hasTargetedPatients = HospitalGlobalEffects.Instance.GetInstantBoosterTargetedPatients(heldItemType).Count > 0;
                if (!hasBoosterTea || !hasTargetedPatients)
                {
                    this.GoToFrame(13);
                }
            }
            else if (this.CurrentTutorialFrame == 13)
            {
                UIController.Instance.PatientMassCureController.ToggleVisibility(false);
                Vector3 position = UIController.Instance.CraftingUIController.WorldCraftingButton.transform.position;
                CameraManager.Instance.AnimateCameraOverTarget(position, false);
            }
        }
        else if (this.CurrentTutorialIndex == 7)
        {
            // At frame 1 of tutorial 7 the first VIP patient is selected and centred; with none in
            // the hospital an exception is logged and the tutorial ends.
            if (this.CurrentTutorialFrame == 1)
            {
                if (PersonManager.VipPatientCount == 0)
                {
                    CrashManager.LogException("VipTutorial", "Couldn't find VIP in hospital, ending tutorial immediately");
                    this.StopTutorial();
                }
                else
                {
                    Patient patient = PersonManager.VipPatientsInHospital[0];
                    if (patient != null)
                    {
                        GameController.Instance.DetailsTapped(patient);
                        UIController.Instance.UpdateUIState();
                        CameraManager.Instance.AnimateCameraOverTarget(patient.Position, false);
                    }
                }
            }
        }
        else if (this.CurrentTutorialIndex == 8 && this.CurrentTutorialFrame == 3)
        {
            bool isMaxBeauty = AestheticsNeedManager.Instance.IsMaxBeautyQuality();
            if (isMaxBeauty)
            {
                this.NextFrame();
            }
        }
    }

    /// <summary>
    /// The VIP and beauty tutorials are stored as completed as soon as they start, so
    /// IsVipTutorialCompleted and IsBeautyTutorialCompleted report true from then on.
    /// </summary>
    public void TutorialStarted()
    {
        if (this.CurrentTutorialIndex == 7)
        {
            PlayerPrefsManager.SetIsVipTutorialCompleted(true);
        }
        else if (this.CurrentTutorialIndex == 8)
        {
            PlayerPrefsManager.SetIsBeautyTutorialCompleted(true);
        }
        string tutorialStartedEvent = AnalyticsManager.GetTutorialStartedEvent(this.CurrentTutorialIndex);
        Analytics.CustomEvent(tutorialStartedEvent);
        FabricAnswersManager.LogTutorialStartedEvent(this.CurrentTutorialIndex);
        // Tutorial 0 also sends the af_tutorial_start event to AppsFlyer.
        if (this.CurrentTutorialIndex == 0)
        {
            AnalyticsManager.SendAppsFlyerAnalytics("af_tutorial_start", null);
        }
    }

    /// <summary>
    /// Chains the next tutorial and reports the previous one finished, reading CurrentTutorialIndex
    /// as the tutorial that follows it. For example, an index of 3 queues tutorial 3 to start,
    /// reports tutorial 2 finished and sends af_tutorial_half.
    /// </summary>
    public void TutorialFinished()
    {
        if (HossimSettings.EditorSkipEnabled)
        {
            return;
        }
        if (this.CurrentTutorialIndex == 1)
        {
            // The restart and first patient are queued on the main-thread dispatcher, so they run
            // later rather than inside this call.
            UnityMainThreadDispatcher.Instance().Enqueue(delegate
            {
                this.StartTutorial(1);
                TutorialManager.CreateFirstPatient();
            });
            CameraManager.Instance.AnimateCameraOverTarget(Hospital.Instance.HospitalEntrance.Position, false);
        }
        else if (this.CurrentTutorialIndex == 3)
        {
            UnityMainThreadDispatcher.Instance().Enqueue(delegate
            {
                this.StartTutorial(3);
            });
        }
        else if (this.CurrentTutorialIndex == 4)
        {
            // If no dialog patient can be created, tutorial 4 is not started and no finish
            // analytics are sent.
            Patient patient = TutorialManager.CreatePatientForDialogTutorial();
            if (patient == null)
            {
                return;
            }
            this.StartTutorial(4);
        }
        string tutorialFinishedEvent = AnalyticsManager.GetTutorialFinishedEvent(this.CurrentTutorialIndex - 1);
        Analytics.CustomEvent(tutorialFinishedEvent);
        FabricAnswersManager.LogTutorialFinishedEvent(this.CurrentTutorialIndex - 1);
        if (this.CurrentTutorialIndex == 3)
        {
            AnalyticsManager.SendAppsFlyerAnalytics("af_tutorial_half", null);
        }
        if (this.CurrentTutorialIndex == 5)
        {
            AnalyticsManager.SendAppsFlyerAnalytics("af_tutorial_complete", null);
        }
    }

    /// <summary>
    /// Returns the zero vector when no tutorial plays or no case applies, otherwise a world point
    /// above the current frame's target. For example, a pharmacy at (10, 0, 5) during tutorial 0
    /// frame 7 gives (9, 4, 4).
    /// </summary>
    public Vector3 GetWorldPointerPosition()
    {
        if (!this.IsGuidedTutorialActive)
        {
            return default(Vector3);
        }
        if (this.CurrentTutorialIndex == 0)
        {
            if (this.CurrentTutorialFrame == 7)
            {
                List<Room> placedRoomsOfType = RoomManager.GetPlacedRoomsOfType(RoomType.Pharmacy);
                if (placedRoomsOfType != null && placedRoomsOfType.Count > 0)
                {
                    return placedRoomsOfType[0].Position + new Vector3(-1f, 4f, -1f);
                }
            }
        }
        else if (this.CurrentTutorialIndex == 1)
        {
            if (PersonManager.PatientCount > 0)
            {
                Patient patient = PersonManager.PatientsInHospital[0];
                // The pointer shows only while the first patient occupies a room slot; without one
                // it falls through to the zero vector.
                if (this.CurrentTutorialFrame == 4 || this.CurrentTutorialFrame == 8 || this.CurrentTutorialFrame == 11)
                {
                    RoomTreatmentSlot currentRoomSlot = patient.CurrentRoomSlot;
                    if (currentRoomSlot != null)
                    {
                        return currentRoomSlot.SlotDisplayPosition + new Vector3(0f, 2f, 0f);
                    }
                }
            }
        }
        else if (this.CurrentTutorialIndex == 4)
        {
            if (this.CurrentTutorialFrame == 6)
            {
                GameObject warehouseShopWorldButton = UIController.Instance.WarehouseShopController.WarehouseShopWorldButton;
                if (warehouseShopWorldButton != null)
                {
                    return warehouseShopWorldButton.transform.position + new Vector3(0f, 2f, 0f);
                }
            }
        }
        else if (this.CurrentTutorialIndex == 6)
        {
            if (this.CurrentTutorialFrame == 1)
            {
                Vector3 position = UIController.Instance.ResearchUIController.WorldResearchButton.transform.position;
                return position + new Vector3(0f, 2f, 0f);
            }
            if (this.CurrentTutorialFrame == 23)
            {
                Vector3 position = UIController.Instance.PatientMassCureController.WorldButton.transform.position;
                return position + new Vector3(0f, 2f, 0f);
            }
            if (this.CurrentTutorialFrame == 28)
            {
                Vector3 position = UIController.Instance.CraftingUIController.WorldCraftingButton.transform.position;
                return position + new Vector3(0f, 2f, 0f);
            }
        }
        return default(Vector3);
    }

    /// <summary>
    /// Completion is the discovery of the Research_BoosterTea recipe, not the tutorial's own flags.
    /// </summary>
    public bool IsResearchTutorialCompleted()
    {
        return ResearchCraftManager.Instance.DiscoveredRecipes != null && ResearchCraftManager.Instance.DiscoveredRecipes.ContainsKey(ResearchCraftType.Research_BoosterTea);
    }

    /// <summary>
    /// Any one of three facts counts: a VIP ever cured, a VIP present now, or the flag stored when
    /// the VIP tutorial started.
    /// </summary>
    public bool IsVipTutorialCompleted()
    {
        if (PlayerStatsManager.GetCurrentPlayerStats().VipPatientsCured > 0)
        {
            return true;
        }
        if (PersonManager.VipPatientCount > 0)
        {
            return true;
        }
        if (PlayerPrefsManager.GetIsVipTutorialCompleted())
        {
            return true;
        }
        return false;
    }

    public bool IsBeautyTutorialCompleted()
    {
        return PlayerPrefsManager.GetIsBeautyTutorialCompleted();
    }

    /// <summary>
    /// Deselects the previously highlighted room first, then either opens the room's details or
    /// highlights it, with selection taking precedence, and in every case moves the camera over the
    /// room. highlightedRoom keeps its value when the room is selected instead of highlighted.
    /// </summary>
    public void SelectRoomAnimateCamera(Room room, bool selectRoom, bool highlightRoom)
    {
        if (room == null)
        {
            return;
        }
        if (this.highlightedRoom != null)
        {
            this.highlightedRoom.RoomUIController.RoomDeselected();
        }
        if (selectRoom)
        {
            GameController.Instance.DetailsTapped(room);
            UIController.Instance.UpdateUIState();
        }
        else if (highlightRoom)
        {
            this.highlightedRoom = room;
            room.RoomUIController.RoomSelected();
        }
        CameraManager.Instance.AnimateCameraOverTarget(room.Position, false);
    }

    /// <summary>
    /// Uses the first placed room of the type; with none it logs an error, leaves the camera alone
    /// and returns null, which callers may store in highlightedRoom.
    /// </summary>
    public Room ZoomToFirstRoomOfType(RoomType roomType, bool selectRoom, bool highlightRoom)
    {
        List<Room> placedRoomsOfType = RoomManager.GetPlacedRoomsOfType(roomType);
        if (placedRoomsOfType.Count == 0)
        {
            Debug.LogError("Error: couldn't find " + roomType + "  in the scene!!");
            return null;
        }
        this.SelectRoomAnimateCamera(placedRoomsOfType[0], selectRoom, highlightRoom);
        return placedRoomsOfType[0];
    }

    public void SelectPersonAnimateCamera(Person person)
    {
        if (person == null)
        {
            Debug.LogError("Error: cannot select null person in tutorial.");
            return;
        }
        GameController.Instance.DetailsTapped(person);
        UIController.Instance.UpdateUIState();
        CameraManager.Instance.AnimateCameraOverTarget(person.Position, false);
    }

    /// <summary>
    /// Admits a CommonCold patient with no class or subclass; on failure it logs an exception and
    /// returns null.
    /// </summary>
    public static Patient CreateFirstPatient()
    {
        PatientContainer patientContainer = PatientGenerator.CreatePatientContainer(IllnessType.CommonCold, PatientClass.None, PatientSubClass.None);
        Patient patient = PatientGenerator.Instance.AdmitPatientIntoHospital(patientContainer);
        if (patient == null)
        {
            CrashManager.LogException("SecondTutorial", "Could not generate first patient!");
            return null;
        }
        return patient;
    }

    /// <summary>
    /// Admits the next generated patient and blocks it with the TutorialDialog blocker; returns
    /// null without blocking when admission fails.
    /// </summary>
    public static Patient CreatePatientForDialogTutorial()
    {
        PatientContainer patientContainer = PatientGenerator.Instance.GenerateNextPatient();
        Patient patient = PatientGenerator.Instance.AdmitPatientIntoHospital(patientContainer);
        if (patient == null)
        {
            CrashManager.LogException("GiveCuresTutorialExc", "Could not generate blocker patient!");
            return null;
        }
        PatientBlockerManager.Instance.BlockPatientFromBlockerType(patient, BlockerType.TutorialDialog);
        return patient;
    }

    // Constants

    public const int FirstTutorial = 0;

    /// <summary>
    /// These indexes match the ids InitTutorialState dispatches on and the ids passed to
    /// StartTutorial in this class.
    /// </summary>
    public const int TrackPatientTutorial = 1;

    public const int ClaimCurePatientRewardsTutorial = 2;

    public const int PlaceHandymanTutorial = 3;

    public const int GiveCuresTutorial = 4;

    public const int ManualCureTutorial = 5;

    public const int ResearchTutorial = 6;

    public const int VipTutorial = 7;

    public const int BeautyTutorial = 8;

    // The names TutorialActionManager reads for the same tutorials
    public const int TUTORIAL_OPTIONS = FirstTutorial;
    public const int TUTORIAL_PATIENT_DIAGNOSIS_COMPLETION = TrackPatientTutorial;
    public const int TUTORIAL_FIRST_CURE = ClaimCurePatientRewardsTutorial;
    public const int TUTORIAL_ROOM_CONSTRUCTION = PlaceHandymanTutorial;
    public const int TUTORIAL_GIVE_CURES = GiveCuresTutorial;
    public const int TUTORIAL_SPECIAL_PATIENT_TREATMENT = ManualCureTutorial;
    public const int TUTORIAL_RESEARCH = ResearchTutorial;
    public const int TUTORIAL_BEAUTY = BeautyTutorial;

    /// <summary>
    /// The methods above use literal values equal to these constants instead of reading them, so
    /// changing one of these does not change their behaviour; only ResearchTutorialItem is read, by
    /// InitResearchTutorial.
    /// </summary>
    public const IllnessType FirstPatientIllnessType = IllnessType.CommonCold;

    public const WarehouseItemType PatientDialogCureType = WarehouseItemType.Booster_HerbalTea;

    public const TreatmentType ManualCureTutorialTreatmentType = TreatmentType.Cough;

    public const bool MoveCameraDuringTrackPatient = true;

    public const float FirstPatientSpeedMod = 1.5f;

    public const QuestChainType FirstQuestType = QuestChainType.TutorialStart;

    public const QuestChainType TrackPatientQuestType = QuestChainType.TutorialStart;

    public const int TrackPatientQuestIndex = 1;

    public const ResearchCraftType ResearchTutorialItem = ResearchCraftType.Research_BoosterTea;


    /// <summary>
    /// The last room highlighted through SelectRoomAnimateCamera, deselected on its next call.
    /// </summary>
    private Room highlightedRoom;
    
    // Static members

    private static TutorialManager instance = null;

    
    /// <summary>
    /// Written by Init and read by InitTutorialState; Reset zeroes the id and the active flag but
    /// not the frame.
    /// </summary>
    public static int LoadedTutId;
    public static int LoadedTutFrame;
    public static bool WasTutActive;
}
