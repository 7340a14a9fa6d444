/*
 * Drives a pooled world-space bubble that shows a patient's thought above the patient's map cell.
 * Awake applies fixed visual overrides: a red background, a sad-face sprite and a hidden text
 * panel. Refresh then moves the bubble and swaps the sprite for the given thought's type.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace WorldUI
{
    /// <summary>
    /// World ui that displays a patient thought.
    /// </summary>
    public class ThoughtBubble : MonoPoolObject
    {
        // attach
        public Image BubbleBgImage;
        public Image BubbleThoughtImage;
        public GameObject BubbleTextPanel;
        public Text BubbleText;
        public GameObject ThoughtPanel;

        /// <summary>
        /// Runs once per instance, so the overrides hold for every reuse from the pool; Refresh
        /// changes only the position and the thought sprite.
        /// </summary>
        private void Awake()
        {
            // overrides to change attached UI
            if (BubbleBgImage != null)
            {
                BubbleBgImage.color = Color.red;
            }

            if (BubbleThoughtImage != null)
            {
                BubbleThoughtImage.sprite = ResourcesManager.Instance.SadFaceSprite;
            }

            if (BubbleTextPanel != null)
            {
                BubbleTextPanel.gameObject.SetActive(false);
            }
        }

        public void Refresh(PatientThought thought)
        {
            if (thought == null)
            {
                return;
            }

            // A null thought leaves the bubble where it was; otherwise it needs a thought with a
            // non-null Cell.
            UpdatePosition(thought.Cell.Position);
            UpdateThoughtImage(thought.ThoughtType);
        }

        public void UpdatePosition(Vector3 worldPos)
        {
            // Raised by 1.5 units on Y so the bubble floats above the cell instead of overlapping
            // it.
            worldPos = worldPos + new Vector3(0, 1.5f, 0);
            gameObject.transform.position = worldPos;
        }

        private void UpdateThoughtImage(ThoughtType thoughtType)
        {
            if (BubbleThoughtImage != null)
            {
                BubbleThoughtImage.sprite = PatientThoughtManager.GetSpriteForThought(thoughtType);
            }
        }
    }
}
