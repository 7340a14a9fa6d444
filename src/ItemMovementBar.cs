/*
 * The bar shown over a room or prop being placed or moved. Its buttons pass the choice to the
 * GameController: put the item down, turn it, cancel, or (while moving) store a room or sell a
 * prop; then the UI follows the new game state.
 */
using UnityEngine;

public class ItemMovementBar : MonoBehaviour
{
    // store (room) or sell (prop) button, only while moving a placed item
    public GameObject StoreButton;

    public void ToggleVisibility(bool show)
    {
        gameObject.SetActive(show);
        if (show && StoreButton != null)
        {
            GameState state = GameStateManager.Instance.CurrentGameState;
            StoreButton.SetActive(state == GameState.RoomMovement || state == GameState.PropMovement);
        }
    }

    public void ConfirmButtonClicked()
    {
        if (GameController.Instance.PlaceCurrentItem())
        {
            AudioManager.Instance.PlaySoundFX(AudioManager.SoundFXType.SimpleBlip);
            UIController.Instance.UpdateUIState();
        }
        else
        {
            AudioManager.Instance.PlaySoundFX(AudioManager.SoundFXType.InvalidPlacement);
        }
    }

    public void RotateButtonClicked()
    {
        GameController.Instance.RotateCurrentItem();
    }

    public void CancelButtonClicked()
    {
        if (GameController.Instance.CancelCurrentItemPlacement())
        {
            UIController.Instance.UpdateUIState();
        }
    }

    public void StoreButtonClicked()
    {
        bool done = GameStateManager.Instance.CurrentGameState == GameState.RoomMovement
            ? GameController.Instance.StoreCurrentRoom()
            : GameController.Instance.SellCurrentProp();
        if (done)
        {
            UIController.Instance.UpdateUIState();
        }
    }
}
