/*
 * An abstract base for the world-space overlay above a grid item. It finds its error, money and
 * range indicators by child name and wires the money icon's button to collect the item's money.
 * Each Init hides all three indicators. Every frame it shows the money icon when the item wants a
 * notification and no UI mode is active. Derived classes supply a range size, which becomes the
 * range indicator's scale. A hospital visit forces each indicator off when its toggle is called.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace WorldUI
{
    /// <summary>
    /// Handles the display of item GridItem-specific content.
    /// </summary>
    public abstract class GridItemUIController : MonoBehaviour, IGridItemUIController
    {
        #region Declarations
        public GameObject UnreachableIndicatorImage;
        public GameObject MoneyNotificationIcon;
        public GameObject RangeNotificationImage;
        protected GridItem GridItem;

        /// <summary>
        /// Subtracted from a positive range size before that size becomes the indicator scale.
        /// </summary>
        private static readonly int RangeIndicatorModifier = -2;

        /// <summary>
        /// Lets Init load the children itself when it runs before Awake.
        /// </summary>
        private bool elementsLoaded;
        #endregion

        #region Init
        public virtual void Init(GridItem gridItem)
        {
            this.GridItem = gridItem;
            InitUIElements();
        }

        /// <summary>
        /// All three indicators start hidden each time an item is assigned.
        /// </summary>
        protected virtual void InitUIElements()
        {
            if (!elementsLoaded)
            {
                LoadUIElements();
            }
            UnreachableIndicatorImage.gameObject.SetActive(false);
            MoneyNotificationIcon.gameObject.SetActive(false);
            RangeNotificationImage.gameObject.SetActive(false);
        }

        private void Awake()
        {
            LoadUIElements();
        }

        /// <summary>
        /// Finds the children named ErrorImage, MoneyImage and Range anywhere below this transform,
        /// then adds the money button listener.
        /// </summary>
        protected virtual void LoadUIElements()
        {
            UnreachableIndicatorImage = transform.FindDeepChild("ErrorImage").gameObject;
            MoneyNotificationIcon = transform.FindDeepChild("MoneyImage").gameObject;
            RangeNotificationImage = transform.FindDeepChild("Range").gameObject;
            AddMoneyButtonListener();
            elementsLoaded = true;
        }
        #endregion

        #region Update
        public void Update()
        {
            UpdateStep(Time.deltaTime);
        }

        /// <summary>
        /// The money icon follows the item's notification flag, but only while no UI display mode
        /// is active.
        /// </summary>
        protected virtual void UpdateStep(float deltaTime)
        {
            if (!GameLoopController.ShouldRunUpdate())
            {
                return;
            }

            bool showMoneyImage = GridItem.ShouldDisplayMoneyNotification() && UIStateManager.DisplayMode == UIDisplayMode.None;
            ToggleMoneyImage(showMoneyImage);
        }
        #endregion

        private void AddMoneyButtonListener()
        {
            if (MoneyNotificationIcon != null)
            {
                var button = MoneyNotificationIcon.GetComponentInChildren<Button>();
                if (button != null)
                {
                    button.onClick.AddListener(MoneyButtonClicked);
                }
            }
        }

        #region UI Update
        public void ToggleUnreachableImage(bool show)
        {
            // During a hospital visit the indicator is forced off, whatever show asks for.
            if (GameStateManager.IsVisitingHospital)
            {
                UnreachableIndicatorImage.SetActive(false);
                return;
            }

            if (UnreachableIndicatorImage != null)
            {
                UnreachableIndicatorImage.SetActive(show);
            }
        }
        public void ToggleMoneyImage(bool show)
        {
            if (GameStateManager.IsVisitingHospital)
            {
                MoneyNotificationIcon.SetActive(false);
                return;
            }

            // SetActive runs only when the state changes.
            if (MoneyNotificationIcon != null && MoneyNotificationIcon.activeSelf != show)
            {
                MoneyNotificationIcon.SetActive(show);
            }
        }

        public void ToggleRangeImage(bool show)
        {
            if (RangeNotificationImage == null)
            {
                return;
            }

            var scale = GetRangeIndicatorScale();

            // A zero scale means the item has no range, so the indicator stays hidden even when
            // show is true.
            if (GameStateManager.IsVisitingHospital || scale == Vector3.zero)
            {
                RangeNotificationImage.SetActive(false);
                return;
            }

            if (RangeNotificationImage != null)
            {
                RangeNotificationImage.SetActive(show);
                if (show)
                {
                    RangeNotificationImage.GetComponent<RectTransform>().localScale = scale;
                }
            }
        }

        /// <summary>
        /// A positive size is reduced by 2 and used on all three axes, so size 5 gives (3, 3, 3). A
        /// size of 0 or less gives zero, and so does a size of 2.
        /// </summary>
        public virtual Vector3 GetRangeIndicatorScale()
        {
            int rangeIndicatorSize = GetRangeIndicatorSize();
            Vector3 scale = Vector3.zero;
            if (rangeIndicatorSize > 0)
            {
                rangeIndicatorSize += RangeIndicatorModifier;
                scale = new Vector3(rangeIndicatorSize, rangeIndicatorSize, rangeIndicatorSize);
            }
            return scale;
        }

        /// <summary>
        /// The default of -1 gives no range indicator unless a derived class overrides this method.
        /// </summary>
        protected virtual int GetRangeIndicatorSize()
        {
            // Should be overridden by derived class
            return -1;
        }
        #endregion

        private void MoneyButtonClicked()
        {
            if (GridItem != null)
            {
                GridItem.CollectMoney();
            }
        }

        /// <summary>
        /// Falls back to the item's own position when the money icon is missing.
        /// </summary>
        public Vector3 GetClaimMoneyMarkerPosition()
        {
            if (MoneyNotificationIcon != null)
            {
                return MoneyNotificationIcon.transform.position;
            }
            return GridItem.Position;
        }
    }
}
