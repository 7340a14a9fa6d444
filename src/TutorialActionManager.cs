/*
 * Routes gameplay events into the guided tutorials and answers gating questions about them, all
 * through static members that read the current tutorial index, frame and guided-active flag from
 * TutorialManager.Instance. Event handlers for taps, room placement, treatments, cures and
 * warehouse production check that the expected tutorial and frame are current, then log an
 * analytics event and advance with NextFrame or jump with GoToFrame. Logging goes through one
 * shared label cache, so a repeat of the last label is not sent again until Reset clears it. The
 * Can/Should/Are queries let other systems block selection, camera motion, timers and costs while
 * a tutorial runs; several compare indices with < or >=, so they depend on the numeric order of
 * the TUTORIAL_ constants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlleTro.Analytics;
using UnityEngine;

/// <summary>
/// Holds no instance state: every member is static, and the only mutable field is the last logged
/// analytics label.
/// </summary>
public class TutorialActionManager
{
    /// <summary>
    /// Last label sent by LogFrameEventAction, kept so that the same event label is not sent twice
    /// in a row.
    /// </summary>
    private static string LastLoggedEventLabel = string.Empty;

    /// <summary>
    /// Clears the duplicate guard, so the next logged label is always sent even if it matches the
    /// one sent before the reset.
    /// </summary>
    public static void Reset()
    {
        LastLoggedEventLabel = string.Empty;
    }

    // Universal event action methods which are unrelated to specific tutorial frames

    public static void FrameTargetTapped()
    {
        // Taps outside a guided tutorial neither log nor advance a frame, so every caller that
        // goes through here is ignored when no guided tutorial runs.
        if (!TutorialManager.Instance.IsGuidedTutorialActive)
        {
            Debug.Log("Tutorial isn't active!!");
            return;
        }

        // If a patient in a guided tutorial is tapped or one of its treatment stage buttons is tapped,
        // track the patient if we're currently waiting for the user to track one.
        if (TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_PATIENT_DIAGNOSIS_COMPLETION)
        {
            TrackPatientTutorialTargetTapped();
        }

        // Logs before NextFrame so that the event is recorded against the frame the user acted on,
        // not the following one.
        LogCurrentFrameEventAction(true);

        // Increment the tutorial
        TutorialManager.Instance.NextFrame();
    }

    /// <summary>
    /// Advances without a tap and logs the frame with userActed false, so its label gets "Wait"
    /// instead of "Free".
    /// </summary>
    public static void FrameTimerExpired()
    {
        LogCurrentFrameEventAction(false);
        TutorialManager.Instance.NextFrame();
    }

    private static void LogCurrentFrameEventAction(bool userActed)
    {
        LogFrameEventAction(TutorialManager.Instance.CurrentTutorialIndex, TutorialManager.Instance.CurrentTutorialFrame, userActed);
    }

    /**
     * Uses the event definitions to fire appropriate analytics events
     * relating to the given active tutorial frame.
     */

    private static void LogFrameEventAction(int tutorial, int frame, bool userActed)
    {
        // A null definition means the frame has no analytics event; nothing is sent and the cache
        // is left unchanged.
        EventDefinitions.TutorialEventDefinition def = EventDefinitions.GetTutorialEventDef(tutorial, frame);

        if (def == null)
        {
            Debug.Log("No event data.");
            return;
        }

        string label = def.Label;
        string userAction = userActed ? "Free" : "Wait";
        // The definition label is a format string whose {0} takes "Free" or "Wait"; for a label
        // "Intro_{0}", a tap logs "Intro_Free" and a timer expiry logs "Intro_Wait".
        string combinedLabel = string.Format(label, userAction);

        // Only the very last label is compared, so sending A, then B, then A again sends all
        // three, while A followed by A sends one event.
        if (LastLoggedEventLabel != combinedLabel)
        {
            LastLoggedEventLabel = combinedLabel;
            AnalyticsManager.SendAlleTroTutorialEvent(def.Action, combinedLabel, def.Tutorial.ToString());
       }
    }

    /// <summary>
    /// List taps are ignored in the give-cures tutorial; there the frames advance through the
    /// warehouse handlers below.
    /// </summary>
    public static void ListItemTapped()
    {
        if (TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_GIVE_CURES)
        {
            return;
        }

        FrameTargetTapped();
    }

    /// <summary>
    /// Only the listed tutorial and frame pairs advance on a child tap (options frames 9 and 11,
    /// room construction frames 8 and 10, give-cures frame 2); on any other frame the tap does
    /// nothing.
    /// </summary>
    public static void TutorialTargetChildTapped()
    {
        if (TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_OPTIONS)
        {
            if (TutorialManager.Instance.CurrentTutorialFrame == 9)
            {
                FrameTargetTapped();
            }

            if (TutorialManager.Instance.CurrentTutorialFrame == 11)
            {
                FrameTargetTapped();
            }
        }

        if (TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_ROOM_CONSTRUCTION)
        {
            if (TutorialManager.Instance.CurrentTutorialFrame == 8)
            {
                FrameTargetTapped();
            }

            if (TutorialManager.Instance.CurrentTutorialFrame == 10)
            {
                FrameTargetTapped();
            }
        }

        if (TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_GIVE_CURES)
        {
            if (TutorialManager.Instance.CurrentTutorialFrame == 2)
            {
                FrameTargetTapped();
            }
        }
    }

    /// <summary>
    /// Advances only when the pharmacy is selected on options-tutorial frame 7, the same case that
    /// CanSelectRoom lets through for that tutorial.
    /// </summary>
    public static void RoomDetailsSelected(Room room)
    {
        if (room == null)
        {
            return;
        }

        if (TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_OPTIONS)
        {
            if (TutorialManager.Instance.CurrentTutorialFrame == 7)
            {
                if (room.RoomType == RoomType.Pharmacy)
                {
                    FrameTargetTapped();
                }
            }
        }
    }

    /// <summary>
    /// During the guided room-construction tutorial a handyman closet being placed is turned to
    /// face down, moved to a fixed grid cell and put in view of the camera, and the placement start
    /// then counts as the frame's target tap.
    /// </summary>
    public static void RoomPlacementStarted(Room room)
    {
        if (room == null)
        {
            return;
        }

        if (TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_ROOM_CONSTRUCTION)
        {
            if (room.RoomType == RoomType.HandymanCloset)
            {
                if (TutorialManager.Instance.IsGuidedTutorialActive)
                {
                    Vector2 cell = new Vector2(7, 29);
                    room.SetRoomRotation(ItemRotation.DOWN);
                    room.MoveToCell(GridManager.Instance.GetGridCell(cell), true);
                    CameraManager.Instance.AnimateCameraOverTarget(room.Position, false);

                    FrameTargetTapped();
                }
            }
        }
    }

    /// <summary>
    /// Shows each decor or bin info dialog at most once, only outside a guided tutorial, and stores
    /// the shown flag through PlayerPrefsManager so it is not shown again; a prop that is both a
    /// plant and a bin can get both dialogs.
    /// </summary>
    public static void PropPlacementStarted(Prop prop)
    {
        if (prop == null)
        {
            return;
        }

        if (prop.PropType == PropType.Plant)
        {
            if (!PlayerPrefsManager.GetIsInfoDialogShown(PlayerPrefsManager.DecorPropsInfoDialogShownKey) &&
                !TutorialManager.Instance.IsGuidedTutorialActive)
            {
                GenericAdvisorDialog.Instance.ShowDecorPropsInfoDialog();
                PlayerPrefsManager.SetIsInfoDialogShown(PlayerPrefsManager.DecorPropsInfoDialogShownKey, true);
            }
        }

        if (prop.IsBin)
        {
            if (!PlayerPrefsManager.GetIsInfoDialogShown(PlayerPrefsManager.BinPropsInfoDialogShownKey) &&
                !TutorialManager.Instance.IsGuidedTutorialActive)
            {
                GenericAdvisorDialog.Instance.ShowBinPropsInfoDialog();
                PlayerPrefsManager.SetIsInfoDialogShown(PlayerPrefsManager.BinPropsInfoDialogShownKey, true);
            }
        }
    }

    /// <summary>
    /// Logs and advances directly instead of calling FrameTargetTapped, and selects the placed
    /// closet with the camera moved to it before the frame changes.
    /// </summary>
    public static void RoomPlaced(Room room)
    {
        if (room == null)
        {
            return;
        }

        if (TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_ROOM_CONSTRUCTION)
        {
            if (room.RoomType == RoomType.HandymanCloset)
            {
                if (TutorialManager.Instance.IsGuidedTutorialActive)
                {
                    LogCurrentFrameEventAction(true);

                    TutorialManager.Instance.SelectRoomAnimateCamera(room, true, true);
                    TutorialManager.Instance.NextFrame();
                }
            }
        }
    }

    /// <summary>
    /// Only reselects the finished closet; unlike RoomPlaced it neither logs nor changes the frame.
    /// </summary>
    public static void RoomConstructed(Room room)
    {
        if (room == null)
        {
            return;
        }

        if (!TutorialManager.Instance.IsGuidedTutorialActive)
        {
            return;
        }

        if (TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_ROOM_CONSTRUCTION)
        {
            if (room.RoomType == RoomType.HandymanCloset)
            {
                TutorialManager.Instance.SelectRoomAnimateCamera(room, true, false);
            }
        }
    }

    /// <summary>
    /// Both tutorial branches do the same thing: go back to the idle state, refresh the UI state
    /// and hide the room staff panel once staff is assigned.
    /// </summary>
    public static void StaffAssigned()
    {
        if (TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_OPTIONS)
        {
            GameController.Instance.RevertToIdle();
            UIController.Instance.UpdateUIState();
            UIController.Instance.RoomStaffUIController.ToggleVisibility(false);
        }
        else if (TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_ROOM_CONSTRUCTION)
        {
            GameController.Instance.RevertToIdle();
            UIController.Instance.UpdateUIState();
            UIController.Instance.RoomStaffUIController.ToggleVisibility(false);
        }
    }

    // Event action methods which are related to specific tutorial frames

    public static void RoomTreatmentStarted(Room room)
    {
        if (room == null)
        {
            return;
        }

        // In the diagnosis tutorial a treatment start in any room advances one frame, with no
        // frame or room-type check.
        if (TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_PATIENT_DIAGNOSIS_COMPLETION)
        {
            TutorialManager.Instance.NextFrame();
        }

        if(TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_ROOM_CONSTRUCTION)
        {
            if(room.RoomType == RoomType.Reception)
            {
                // Puts high filth on the reception exit cell during room construction, which is
                // the tutorial where IsCellFilthEnabled first returns true.
                room.RoomExit.Filth = HossimSettings.HighCellFilth;
            }
        }
    }

    /// <summary>
    /// A positive timeSkipped means an instant treatment was used, and it is logged as "Free"; a
    /// treatment that ran its full time is logged as "Wait".
    /// </summary>
    public static void TreatmentFinished(Room room, Person person, float timeSkipped)
    {
        if (room == null || person == null)
        {
            return;
        }

        if (TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_PATIENT_DIAGNOSIS_COMPLETION)
        {
            bool instantTreatmentUsed = timeSkipped > 0;
            LogCurrentFrameEventAction(instantTreatmentUsed);

            // Frames 4, 8 and 11 are where each diagnosis step waits for its treatment to end;
            // AreRoomTimersEnabled keeps timers running on these frames.
            if (TutorialManager.Instance.CurrentTutorialFrame == 4 ||
                TutorialManager.Instance.CurrentTutorialFrame == 8 ||
                TutorialManager.Instance.CurrentTutorialFrame == 11)
            {
                TutorialManager.Instance.NextFrame();
            }
        }
        else if (TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_SPECIAL_PATIENT_TREATMENT)
        {
            // Only special-illness patients move the special-treatment tutorial on, and the manual
            // cure UI is refreshed after the frame change so that it reflects the new frame.
            Patient patient = person as Patient;
            if (patient == null || !patient.IsIllnessSpecial)
                return;

            if (TutorialManager.Instance.CurrentTutorialFrame == 10)
            {
                TutorialManager.Instance.NextFrame();
                UIController.Instance.ManualCureUIController.Refresh();
            }
        }
    }

    /// <summary>
    /// Curing a patient during the diagnosis tutorial ends it and starts the first-cure tutorial.
    /// </summary>
    public static void PatientCured(Patient patient)
    {
        if (patient == null)
        {
            return;
        }

        if (TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_PATIENT_DIAGNOSIS_COMPLETION)
        {
            // Starts the diagnosis tutorial if it is not active, so that StopTutorial always runs
            // on a started diagnosis tutorial before the first-cure tutorial is started.
            if (!TutorialManager.Instance.IsGuidedTutorialActive)
            {
                TutorialManager.Instance.StartTutorial(TutorialManager.TUTORIAL_PATIENT_DIAGNOSIS_COMPLETION);
            }

            TutorialManager.Instance.StopTutorial();
            TutorialManager.Instance.StartTutorial(TutorialManager.TUTORIAL_FIRST_CURE);
        }
    }

    /// <summary>
    /// Advances only on frame 14 of the guided special-treatment tutorial; decisions on other
    /// frames are ignored.
    /// </summary>
    public static void ManualCureDecisionMade(Patient patient)
    {
        if (!TutorialManager.Instance.IsGuidedTutorialActive)
        {
            return;
        }

        if (TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_SPECIAL_PATIENT_TREATMENT &&
            TutorialManager.Instance.CurrentTutorialFrame == 14)
        {
            TutorialManager.Instance.NextFrame();
        }
    }

    public static void PersonSelected(Person person)
    {
        if (person == null)
        {
            return;
        }
    }

    /// <summary>
    /// Quest completions never move a tutorial while HossimSettings.IsTesting is set.
    /// </summary>
    public static void QuestCompleted(Quest quest)
    {
        if (quest == null)
        {
            return;
        }

        if (HossimSettings.IsTesting)
        {
            return;
        }

        // All three branches act the same; FrameTargetTapped still returns early if no guided
        // tutorial is active.
        if (TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_OPTIONS)
        {
            FrameTargetTapped();
        }
        else if (TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_FIRST_CURE)
        {
            FrameTargetTapped();
        }
        else if (TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_ROOM_CONSTRUCTION)
        {
            FrameTargetTapped();
        }
    }

    public static void PatientEnteredHospital(Patient patient)
    {
        // The first special patient brought in after the give-cures tutorial starts the
        // special-patient treatment tutorial on him.
        if (patient.PatientClass == PatientClass.Special && !TutorialManager.Instance.IsGuidedTutorialActive &&
            TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_SPECIAL_PATIENT_TREATMENT)
        {
            TutorialManager.Instance.StartTutorial(TutorialManager.TUTORIAL_SPECIAL_PATIENT_TREATMENT);
        }

        if (!TutorialManager.Instance.IsGuidedTutorialActive)
        {
            return;
        }

        if (TutorialManager.Instance.CurrentTutorialIndex != TutorialManager.TUTORIAL_PATIENT_DIAGNOSIS_COMPLETION)
        {
            return;
        }

        // Applied once, when the patient enters, during the guided diagnosis tutorial: a speed of
        // 2 becomes 3.
        patient.MovementSpeed = patient.MovementSpeed * 1.5f;
    }

    /// <summary>
    /// The camera follows every moving patient in the diagnosis tutorial, but only special-illness
    /// patients in the special-treatment tutorial.
    /// </summary>
    public static void PatientMoved(Patient patient, Vector3 position)
    {
        if (patient == null || !TutorialManager.Instance.IsGuidedTutorialActive)
        {
            return;
        }

        bool animateCamera = false;
        if (TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_PATIENT_DIAGNOSIS_COMPLETION)
        {
            animateCamera = true;
        }
        else if (TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_SPECIAL_PATIENT_TREATMENT)
        {
            animateCamera = patient.IsIllnessSpecial;
        }

        if (animateCamera)
        {
            CameraManager.Instance.AnimateCameraOverTarget(position, true);
        }
    }

    public static void PatientWalkedOverFilth(Patient patient)
    {
        if (patient == null)
        {
            return;
        }
    }

    /// <summary>
    /// Moves on only when the tutorial items blocker reports that all required items are in hand
    /// and at least one patient is blocked, so claims before that point are ignored.
    /// </summary>
    public static void WarehouseItemClaimed(WarehouseItemType itemType)
    {
        if (TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_GIVE_CURES)
        {
            if (TutorialManager.Instance.IsGuidedTutorialActive)
            {
                PatientItemsDialogBlocker blocker = PatientDialogBlocker.GetDialogForType(BlockerType.TutorialDialog) as PatientItemsDialogBlocker;
                if (blocker != null && blocker.RequiredItemsCheck())
                {
                    if (PatientBlockerManager.Instance.BlockedPatientCount > 0)
                    {
                        LogCurrentFrameEventAction(true);

                        // The warehouse shop is closed before the patient details are opened, so
                        // the items dialog is not left behind the shop.
                        UIController.Instance.WarehouseShopController.ToggleVisibility(false);

                        // Search the list of blocked patients for one with and items dialog blocker and
                        //  show the items dialog from the correct patient
                        Patient patient = PatientBlockerManager.Instance.BlockedPatients.Find(p => p.CurrentBlocker is PatientItemsDialogBlocker);
                        
                        GameController.Instance.DetailsTapped(patient);
                        UIController.Instance.UpdateUIState();

                        if (patient != null)
                        {
                            CameraManager.Instance.AnimateCameraOverTarget(patient.Position, false);
                            TutorialManager.Instance.NextFrame();
                        }
                        else
                        {
                            // Stops the tutorial if no blocked patient has an items dialog
                            // blocker, since the next frame has no patient to point at.
                            Debug.LogError("Couldn't continue with Give cures tutorial: no patient with items dialog blocker found!");
                            TutorialManager.Instance.StopTutorial();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Both frames 8 and 9 advance on a production start, but only frame 9 is logged.
    /// </summary>
    public static void WarehouseItemProductionBegun(WarehouseItemType itemType)
    {
        if (TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_GIVE_CURES)
        {
            if (TutorialManager.Instance.IsGuidedTutorialActive)
            {
                int tutorialFrame = TutorialManager.Instance.CurrentTutorialFrame;
                if (tutorialFrame == 8 || tutorialFrame == 9)
                {
                    if (tutorialFrame == 9)
                    {
                        LogCurrentFrameEventAction(true);
                    }

                    TutorialManager.Instance.NextFrame();
                }
            }
        }
    }

    /// <summary>
    /// Returns true only when it started the research tutorial: never while visiting another
    /// hospital, when already completed, below player level 12, or while another guided tutorial
    /// runs.
    /// </summary>
    public static bool CheckResearchTutorialStart()
    {
        if (GameStateManager.IsVisitingHospital)
        {
            return false;
        }

        if (TutorialManager.Instance.IsResearchTutorialCompleted() || PlayerProfile.CurrentPlayer.Level < 12
            || TutorialManager.Instance.IsGuidedTutorialActive)
        {
            return false;
        }

        // Give the player the tea money for the purposes of the tutorial
        GrantPlayerResearchTutorialMoney();

        TutorialManager.Instance.StartTutorial(TutorialManager.TUTORIAL_RESEARCH);

        return true;
    }

    /// <summary>
    /// Pays the unlock price of booster tea research at its current booster upgrade level, so the
    /// grant matches whatever price that research has at that point, and shows the received money
    /// in the UI.
    /// </summary>
    public static void GrantPlayerResearchTutorialMoney()
    {
        ResearchCraftType researchType = ResearchCraftType.Research_BoosterTea;
        int boostLevel = ResearchCraftManager.Instance.GetBoosterUpgradeLevel(researchType);
        int researchPrice = CraftingDefinition.GetResearchUnlockPrice(researchType, boostLevel);

        PlayerProfile.CurrentPlayer.ReceiveMoney(researchPrice);
        UIController.Instance.PlayerReceivedMoney(researchPrice);
    }

    /// <summary>
    /// Unlike the research and beauty checks, this does not check whether a guided tutorial is
    /// active.
    /// </summary>
    public static bool CheckVIPTutorialStart()
    {
        if (TutorialManager.Instance.IsVipTutorialCompleted() || PlayerProfile.CurrentPlayer.Level < HossimSettings.HelicopterUnlockLevel)
        {
            return false;
        }

        // Setting helicopter unlock will start VIP tutorial
        SpecialPatientGenerator.HelicopterBecameUnlocked();

        return true;
    }

    /// <summary>
    /// Starts the beauty tutorial unless it is completed or another guided tutorial is running; it
    /// has no level check.
    /// </summary>
    public static bool CheckBeautyTutorialStart()
    {
        if (TutorialManager.Instance.IsBeautyTutorialCompleted() || TutorialManager.Instance.IsGuidedTutorialActive)
        {
            return false;
        }

        TutorialManager.Instance.StartTutorial(TutorialManager.TUTORIAL_BEAUTY);

        return true;
    }

    /**
     * Called whenever a patient is tapped, or whenever a patient's in-room treatment button is tapped.
     * For the diagnosis tutorial, we want to change the tutorial text only after the user has acted
     * on a patient, because tracking it makes the time skip button visible.
     */
    public static void TrackPatientTutorialTargetTapped()
    {
        // The frame bands below reset the first active treatment slot of the step's room type and
        // then jump ahead; for example on frame 1 with an active reception slot the timer is reset
        // and the tutorial goes to frame 2, after which FrameTargetTapped still calls NextFrame.
        if (TutorialManager.Instance.CurrentTutorialIndex != TutorialManager.TUTORIAL_PATIENT_DIAGNOSIS_COMPLETION)
        {
            return;
        }

        int currentFrame = TutorialManager.Instance.CurrentTutorialFrame;

        // Step 1. Frames 0-3

        if (currentFrame < 4)
        {
            // A false result (no room, no slots, or an inactive slot) leaves the frame unchanged.
            bool shouldChangeFrame = ResetTreatmentTimerOfRoom(RoomType.Reception);
            if (shouldChangeFrame && currentFrame < 2)
            {
                TutorialManager.Instance.GoToFrame(2);
            }
        }
        // Step 2. Frames 4-7
        else if (currentFrame < 8)
        {
            bool shouldChangeFrame = ResetTreatmentTimerOfRoom(RoomType.GP);
            if (shouldChangeFrame && currentFrame < 6)
            {
                TutorialManager.Instance.GoToFrame(6);
            }
        }
        // Step 3. Frames 8-10
        else if (currentFrame < 11)
        {
            bool shouldChangeFrame = ResetTreatmentTimerOfRoom(RoomType.Pharmacy);
            if (shouldChangeFrame && currentFrame < 10)
            {
                TutorialManager.Instance.GoToFrame(10);
            }
        }
    }

    /// <summary>
    /// Looks only at the first placed room of the type and its first treatment slot; returns true
    /// only when that slot was active and its timer was reset.
    /// </summary>
    private static bool ResetTreatmentTimerOfRoom(RoomType roomType)
    {
        List<Room> rooms = RoomManager.GetPlacedRoomsOfType(roomType);
        if (rooms.Count == 0)
        {
            return false;
        }

        Room room = rooms[0];
        if (room.TreatmentSlots == null ||  room.TreatmentSlots.Count == 0)
        {
            return false;
        }

        RoomTreatmentSlot treatmentSlot = room.TreatmentSlots[0];
        if (!treatmentSlot.IsActive)
        {
            return false;
        }

        treatmentSlot.ResetSlotTimer();

        return true;
    }

    /// <summary>
    /// Patients are disabled in these three tutorials whether or not the tutorial is in guided
    /// mode.
    /// </summary>
    public static bool ArePatientsEnabled()
    {
        if (TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_OPTIONS)
        {
            return false;
        }

        if (TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_FIRST_CURE)
        {
            return false;
        }

        if (TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_PATIENT_DIAGNOSIS_COMPLETION)
        {
            return false;
        }

        return true;
    }

    public static bool CanPatientsMove()
    {
        if (!TutorialManager.Instance.IsGuidedTutorialActive)
        {
            return true;
        }

        // Stop everything at the beginning so that the player has time to process how to fix the room
        if (TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_PATIENT_DIAGNOSIS_COMPLETION)
        {
            int currentFrame = TutorialManager.Instance.CurrentTutorialFrame;

            // Only frame 0 freezes patients; from frame 1 on they move again.
            if (currentFrame == 0)
            {
                return false;
            }
        }

        return true;
    }

    public static bool CanMoveCamera()
    {
        if (!TutorialManager.Instance.IsGuidedTutorialActive)
        {
            return true;
        }

        // The camera is locked in the options, diagnosis and give-cures tutorials; in those,
        // camera motion comes from this class's AnimateCameraOverTarget calls.
        if (TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_OPTIONS)
        {
            return false;
        }

        if (TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_PATIENT_DIAGNOSIS_COMPLETION)
        {
            return false;
        }

        if (TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_GIVE_CURES)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Placement cannot be cancelled in the guided room-construction tutorial, so the closet that
    /// RoomPlacementStarted positions has to be placed.
    /// </summary>
    public static bool CanCancelItemPlacement()
    {
        if (TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_ROOM_CONSTRUCTION && TutorialManager.Instance.IsGuidedTutorialActive)
        {
            return false;
        }

        return true;
    }

    public static bool CanCancelItemMovement()
    {
        return true;
    }

    /// <summary>
    /// Rooms and persons are checked by the rules below; any other selectable object is always
    /// allowed, and a null object never is.
    /// </summary>
    public static bool CanSelectItem(IInfoObject infoItem)
    {
        if (infoItem == null)
        {
            return false;
        }

        GridItem gridItem = infoItem.GetGridItem();
        Room room = gridItem as Room;
        if (room != null)
        {
            return CanSelectRoom(room);
        }

        Person person = infoItem.GetPerson();
        if (person != null)
        {
            return CanSelectPerson(person);
        }

        return true;
    }

    private static bool CanSelectRoom(Room room)
    {
        if (room == null)
        {
            return false;
        }

        // In the options tutorial only the pharmacy on frame 7 can be selected, which lines up
        // with RoomDetailsSelected.
        if (TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_OPTIONS)
        {
            return TutorialManager.Instance.CurrentTutorialFrame == 7 && room.RoomType == RoomType.Pharmacy;
        }

        // Depends on the tutorial index order: every tutorial numbered below give cures blocks
        // room selection, whether or not it is guided.
        if (TutorialManager.Instance.CurrentTutorialIndex < TutorialManager.TUTORIAL_GIVE_CURES)
        {
            return false;
        }

        if (TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_GIVE_CURES && TutorialManager.Instance.IsGuidedTutorialActive)
        {
            return false;
        }

        return true;
    }

    private static bool CanSelectPerson(Person person)
    {
        if (person == null)
        {
            return false;
        }

        // Uses the same index ordering as CanSelectRoom: persons cannot be selected before the
        // give-cures tutorial, nor during it while it is guided.
        if (TutorialManager.Instance.CurrentTutorialIndex < TutorialManager.TUTORIAL_GIVE_CURES)
        {
            return false;
        }

        if (TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_GIVE_CURES && TutorialManager.Instance.IsGuidedTutorialActive)
        {
            return false;
        }

        return true;
    }

    public static bool CanProduceItem(WarehouseItemType itemType)
    {
        // Testing mode skips the tutorial limit, so any item can be produced.
        if (HossimSettings.IsTesting)
        {
            return true;
        }

        if (TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_GIVE_CURES && TutorialManager.Instance.IsGuidedTutorialActive)
        {
            PatientItemsDialogBlocker blocker = PatientDialogBlocker.GetDialogForType(BlockerType.TutorialDialog) as PatientItemsDialogBlocker;
            if (blocker != null)
            {
                // During the guided give-cures tutorial only items listed in the blocker's
                // RequiredItems can be produced; without such a blocker everything is allowed.
                return blocker.RequiredItems.ContainsKey(itemType);
            }
        }

        return true;
    }

    /// <summary>
    /// True from the room-construction tutorial onward, by index order.
    /// </summary>
    public static bool IsCellFilthEnabled()
    {
        return TutorialManager.Instance.CurrentTutorialIndex >= TutorialManager.TUTORIAL_ROOM_CONSTRUCTION;
    }

    public static bool ArePatientDialogsEnabled()
    {
        return TutorialManager.Instance.CurrentTutorialIndex >= TutorialManager.TUTORIAL_GIVE_CURES;
    }

    /// <summary>
    /// Frames 0 to 3, 6, 7 and 10 pause room timers; these are the frames reached by the GoToFrame
    /// jumps, so the treatment waits until a frame such as 4, 8 or 11 lets it finish.
    /// </summary>
    public static bool AreRoomTimersEnabled()
    {
        if (!TutorialManager.Instance.IsGuidedTutorialActive)
        {
            return true;
        }

        if (TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_PATIENT_DIAGNOSIS_COMPLETION)
        {
            int frame = TutorialManager.Instance.CurrentTutorialFrame;
            if (frame < 4 || frame == 6 || frame == 7 || frame == 10)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Each of these four checks makes one kind of instant action free in exactly one tutorial, and
    /// only while it is guided.
    /// </summary>
    public static bool ShouldInstantTreatmentBeFree()
    {
        if (!TutorialManager.Instance.IsGuidedTutorialActive)
        {
            return false;
        }

        return TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_PATIENT_DIAGNOSIS_COMPLETION ||
            TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_SPECIAL_PATIENT_TREATMENT;
    }

    public static bool ShouldInstantConstructionBeFree()
    {
        return TutorialManager.Instance.IsGuidedTutorialActive && 
            TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_ROOM_CONSTRUCTION;
    }

    public static bool ShouldInstantCuresBeFree()
    {
        return TutorialManager.Instance.IsGuidedTutorialActive &&
            TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_GIVE_CURES;
    }

    public static bool ShouldInstantResearchBeFree()
    {
        return TutorialManager.Instance.IsGuidedTutorialActive &&
            TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_RESEARCH;
    }

    /// <summary>
    /// In the guided special-treatment tutorial only the cough diagnosis can be skipped; it can
    /// never be skipped outside a guided tutorial.
    /// </summary>
    public static bool CanSkipManualCureDiagnosis(TreatmentType treatmentType)
    {
        if (!TutorialManager.Instance.IsGuidedTutorialActive)
        {
            return false;
        }

        if (TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_SPECIAL_PATIENT_TREATMENT)
        {
            return treatmentType == TreatmentType.Cough;
        }

        return false;
    }

    /// <summary>
    /// Special patients stay while any guided tutorial runs, and also while the special-treatment
    /// tutorial is current even when it is not guided.
    /// </summary>
    public static bool ShouldSpecialPatientLeaveHospital(Patient patient)
    {
        if (TutorialManager.Instance.IsGuidedTutorialActive)
        {
            return false;
        }

        if (TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_SPECIAL_PATIENT_TREATMENT)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns true only in a guided tutorial other than special-patient treatment, with a non-null
    /// patient.
    /// </summary>
    public static bool ShouldSpecialPatientHandleNeeds(Patient patient)
    {
        if (!TutorialManager.Instance.IsGuidedTutorialActive)
        {
            return false;
        }

        if (patient == null)
        {
            return false;
        }

        if (TutorialManager.Instance.CurrentTutorialIndex == TutorialManager.TUTORIAL_SPECIAL_PATIENT_TREATMENT)
        {
            return false;
        }

        return true;

    }

    /// <summary>
    /// Both this and ShouldRunTimeSimulation turn on at the special-treatment tutorial, by index
    /// order.
    /// </summary>
    public static bool ShouldShowRvNotification()
    {
        if (TutorialManager.Instance.CurrentTutorialIndex < TutorialManager.TUTORIAL_SPECIAL_PATIENT_TREATMENT)
        {
            return false;
        }

        return true;
    }

    public static bool ShouldRunTimeSimulation()
    {
        if (TutorialManager.Instance.CurrentTutorialIndex < TutorialManager.TUTORIAL_SPECIAL_PATIENT_TREATMENT)
        {
            return false;
        }

        return true;
    }
}
