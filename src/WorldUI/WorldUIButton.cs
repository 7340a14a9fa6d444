/*
 * Base class for world-space buttons. The label is set once, when Start calls Init, from
 * GetButtonLabel, and visibility is polled on a timer in FixedUpdate. Subclasses override
 * GetButtonLabel, and optionally GetButtonVisibility and VisibilityUpdateInterval. By default a
 * button shows only when not visiting a hospital, when the game state is Idle and when the UI
 * display mode is Neutral.
 */
using UnityEngine;
using TMPro;

namespace WorldUI {

    public class WorldUIButton : MonoBehaviour {

        public GameObject DisplayObject;

        public TMP_Text ButtonLabel;

        private float visibilityUpdateTimer;

        protected virtual float VisibilityUpdateInterval {
            get { return 0.25f; }
        }

        // Use this for initialization
        void Start () {
            // The label is written only here, so later changes to GetButtonLabel's result are not
            // shown.
            Init();
        }

        protected virtual void Init() {
            // Set up button label
            UpdateButtonLabel();
        }

        void UpdateButtonLabel() {
            if (ButtonLabel != null) {
                string label = GetButtonLabel();
                ButtonLabel.text = label;
            }
        }

        protected virtual string GetButtonLabel() {
            return string.Empty;
        }

        /// <summary>
        /// Update Buttons states
        /// </summary>
        public void FixedUpdate() {
            if (!GameLoopController.ShouldRunUpdate()) {
                return;
            }

            // Inside FixedUpdate, deltaTime is the fixed step. With a 0.02 s step and a 0.25 s
            // interval, the check runs on the 13th step (0.26 ≥ 0.25). Resetting to zero drops the
            // overshoot, and skipped updates do not advance the timer.
            visibilityUpdateTimer += Time.deltaTime;
            if (visibilityUpdateTimer >= VisibilityUpdateInterval) {
                ToggleButtonVisibility();
                visibilityUpdateTimer = 0f;
            }
        }

        void ToggleButtonVisibility() {
            bool visible = GetButtonVisibility();
            DisplayObject.SetActive(visible);
        }


        public virtual bool GetButtonVisibility() {
            if (GameStateManager.IsVisitingHospital) {
                return false;
            }

            GameState state = GameStateManager.Instance.CurrentGameState;
            if (state != GameState.Idle) {
                return false;
            }

            UIDisplayMode mode = UIStateManager.DisplayMode;
            if (mode != UIDisplayMode.Neutral) {
                return false;
            }

            return true;
        }
    }
}
