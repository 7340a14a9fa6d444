using UnityEngine;

namespace WorldUI
{
    /// <summary>
    /// The world UI over a staff member: a rest indicator shown while the staff member is tired or
    /// resting. Staff have no thoughts, so no thought bubble is shown. The base object is pooled, so
    /// Destroy only hides the indicator and forgets the staff member.
    /// </summary>
    public class StaffUIController : MonoBehaviour, IPersonUIController
    {
        private Staff staff;
        private GameObject restIndicator;

        public void Init(Person person)
        {
            staff = person as Staff;
            if (restIndicator == null)
            {
                Transform indicator = transform.FindDeepChild("RestIndicator");
                if (indicator != null)
                {
                    restIndicator = indicator.gameObject;
                }
            }
            ToggleRestIndicator(false);
        }

        public void Destroy()
        {
            ToggleRestIndicator(false);
            staff = null;
        }

        public void ShowThoughtBubble(bool isPositive, Sprite thoughtSprite)
        {
        }

        private void Update()
        {
            if (staff == null || !GameLoopController.ShouldRunUpdate())
            {
                return;
            }

            ToggleRestIndicator(!GameStateManager.IsVisitingHospital && (staff.IsResting || staff.ShouldRest));
        }

        private void ToggleRestIndicator(bool show)
        {
            if (restIndicator != null && restIndicator.activeSelf != show)
            {
                restIndicator.SetActive(show);
            }
        }
    }
}
