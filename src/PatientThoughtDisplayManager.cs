/*
 * Shows pooled thought bubbles for the thoughts of a chosen type that call for an alert, and moves
 * the camera from one bubble to the next. Init must run first to build the pool and the active
 * list. Init, ShowThoughtBubbles, HideThoughtBubbles and ClearThoughtBubbles return at once in
 * test mode, so there the pool is never built. Choosing a new type returns the previous bubbles to
 * the pool before pulling new ones, while choosing the same type again only cycles the camera.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WorldUI;

public class PatientThoughtDisplayManager {
    private static PatientThoughtDisplayManager instance = null;
    public static PatientThoughtDisplayManager Instance {
        get {
            if (instance == null) {
                instance = new PatientThoughtDisplayManager();
            }
            return instance;
        }
    }

    List<WorldUI.ThoughtBubble> activeBubbles;
    /// <summary>
    /// Index into activeBubbles of the bubble the camera is on; it is -1 only briefly, so that the
    /// next step lands on 0.
    /// </summary>
    int centeredBubble;
    ThoughtType selectedThoughtType;
    MonoPoolWrapper<WorldUI.ThoughtBubble> ThoughtBubbles;

    public void Init() {
        if (HossimSettings.IsTesting) {
            return;
        }

        Action<WorldUI.ThoughtBubble> OnRelease = delegate(WorldUI.ThoughtBubble target) {
            target.gameObject.SetActive(false);
            target.transform.SetParent(GameController.Instance.ThoughtBubblesParent.transform);
        };

        Action<WorldUI.ThoughtBubble> OnGet = delegate(WorldUI.ThoughtBubble target) {
            target.gameObject.SetActive(true);
            target.transform.SetParent(GameController.Instance.ThoughtBubblesParent.transform);
        };

        // Both callbacks reparent the bubble under the shared ThoughtBubblesParent; release also
        // hides it and get shows it again.
        ThoughtBubbles = new MonoPoolWrapper<WorldUI.ThoughtBubble>(ResourcesManager.Instance.ThoughtBubblePrefab, 15, OnRelease, OnGet);
        activeBubbles = new List<WorldUI.ThoughtBubble>();
    }

    public void ShowThoughtBubbles(ThoughtType thoughtType) {
        if (thoughtType == ThoughtType.None) {
            return;
        }

        if (HossimSettings.IsTesting) {
            return;
        }

        // A repeat of the current type does not re-query thoughts; it only moves the camera on to
        // the next bubble.
        if (thoughtType == selectedThoughtType) {
            GoToNextThoughtBubble();
            return;
        }

        HideThoughtBubbles();

        List<PatientThought> thoughts = PatientThoughtManager.Instance.GetPatientThoughtsOfType(thoughtType);
        if (thoughts == null) {
            return;
        }

        for (int i = 0; i < thoughts.Count; i++) {
            if (thoughts[i].ShouldShowAlert()) {
                var bubble = ThoughtBubbles.GetObjectFromPool();
                bubble.Refresh(thoughts[i]);
                activeBubbles.Add(bubble);
            }
        }

        selectedThoughtType = thoughtType;
        // Set to -1 so that the increment in GoToNextThoughtBubble centers the first bubble, index
        // 0.
        centeredBubble = -1;
        GoToNextThoughtBubble();
    }

    public void HideThoughtBubbles() {
        if (HossimSettings.IsTesting) {
            return;
        }

        if (activeBubbles == null) {
            return;
        }

        for (int i = 0; i < activeBubbles.Count; i++) {
            activeBubbles[i].ReturnToPool();
        }

        activeBubbles.Clear();
        selectedThoughtType = ThoughtType.None;
        centeredBubble = 0;
    }

    public void ClearThoughtBubbles() {
        if (HossimSettings.IsTesting) {
            return;
        }

        ThoughtBubbles.ClearPool();
    }

    /// <summary>
    /// Advances and wraps: with 3 bubbles, index 2 goes to 3 and wraps to 0. The camera jumps over
    /// the bubble without animating, then zooms to MinZoomLevel + 1 with 0.5 as the duration
    /// argument.
    /// </summary>
    public void GoToNextThoughtBubble() {
        if (activeBubbles == null || activeBubbles.Count == 0) {
            return;
        }

        centeredBubble++;
        if (centeredBubble >= activeBubbles.Count) {
            centeredBubble = 0;
        }

        var bubble = activeBubbles[centeredBubble];
        CameraManager.Instance.AnimateCameraOverTarget(bubble.transform.position, animateCamera: false);
        CameraManager.Instance.AnimateCameraZoom(HossimSettings.MinZoomLevel + 1f, 0.5f);
    }
}
