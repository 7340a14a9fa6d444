using UnityEngine;
using UnityEngine.UI;

namespace WorldUI
{
    /// <summary>
    /// The world UI over a patient: a thought bubble that shows the sprite of a thought the patient
    /// just had, red for a negative thought, for a few seconds. The base object is pooled, so Destroy
    /// only hides the bubble and forgets the patient; the next person using the object calls Init.
    /// </summary>
    public class PatientUIController : MonoBehaviour, IPersonUIController
    {
        private static readonly float ThoughtBubbleShowTime = 3f;

        private Person person;

        private GameObject thoughtBubble;
        private Image bubbleBgImage;
        private Image bubbleThoughtImage;
        private float thoughtBubbleTimer;

        public void Init(Person person)
        {
            this.person = person;
            LoadUIElements();
            ToggleThoughtBubble(false);
        }

        private void LoadUIElements()
        {
            if (thoughtBubble != null)
            {
                return;
            }

            Transform bubble = transform.FindDeepChild("ThoughtBubble");
            if (bubble == null)
            {
                return;
            }

            thoughtBubble = bubble.gameObject;
            bubbleBgImage = bubble.GetComponent<Image>();
            Transform thoughtImage = bubble.FindDeepChild("ThoughtImage");
            if (thoughtImage != null)
            {
                bubbleThoughtImage = thoughtImage.GetComponent<Image>();
            }
        }

        public void Destroy()
        {
            ToggleThoughtBubble(false);
            person = null;
        }

        public void ShowThoughtBubble(bool isPositive, Sprite thoughtSprite)
        {
            if (person == null || thoughtBubble == null || GameStateManager.IsVisitingHospital)
            {
                return;
            }

            if (bubbleBgImage != null)
            {
                bubbleBgImage.color = isPositive ? Color.white : Color.red;
            }

            if (bubbleThoughtImage != null)
            {
                bubbleThoughtImage.sprite = thoughtSprite;
            }

            thoughtBubbleTimer = ThoughtBubbleShowTime;
            ToggleThoughtBubble(true);
        }

        private void Update()
        {
            if (thoughtBubbleTimer <= 0f)
            {
                return;
            }

            thoughtBubbleTimer -= Time.deltaTime;
            if (thoughtBubbleTimer <= 0f)
            {
                ToggleThoughtBubble(false);
            }
        }

        private void ToggleThoughtBubble(bool show)
        {
            if (!show)
            {
                thoughtBubbleTimer = 0f;
            }

            if (thoughtBubble != null && thoughtBubble.activeSelf != show)
            {
                thoughtBubble.SetActive(show);
            }
        }
    }
}
