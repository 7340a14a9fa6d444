using UnityEngine;

namespace WorldUI
{
    /// <summary>
    /// The world UI over a room: the grid item indicators, and a selection highlight shown while the
    /// room is selected (or highlighted by the tutorial). The money indicator stays hidden meanwhile.
    /// </summary>
    public class RoomUIController : GridItemUIController, IRoomUIController
    {
        private GameObject selectionHighlight;
        private bool isSelected;

        protected override void LoadUIElements()
        {
            base.LoadUIElements();
            Transform highlight = transform.FindDeepChild("SelectionHighlight");
            if (highlight != null)
            {
                selectionHighlight = highlight.gameObject;
            }
        }

        protected override void InitUIElements()
        {
            base.InitUIElements();
            RoomDeselected();
        }

        protected override void UpdateStep(float deltaTime)
        {
            if (isSelected)
            {
                ToggleMoneyImage(false);
                return;
            }
            base.UpdateStep(deltaTime);
        }

        public void RoomSelected()
        {
            ToggleSelection(true);
        }

        public void RoomDeselected()
        {
            ToggleSelection(false);
        }

        private void ToggleSelection(bool selected)
        {
            isSelected = selected;
            if (selectionHighlight != null)
            {
                selectionHighlight.SetActive(selected && !GameStateManager.IsVisitingHospital);
            }
        }
    }
}
