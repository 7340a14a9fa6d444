using UnityEngine;
using UnityEngine.Events;
using DoozyUI;

public class GiftBoxAnimationController : MonoBehaviour {
    public UIElement giftBox;
    public UnityEvent OnGiftOpened;

    public UnityEvent OnGiftStart;

    public void BoxOpeningStarted() {
        //called from animation at some point during the box opening animation
        if (OnGiftStart != null) {
            OnGiftStart.Invoke();
        }

        AudioManager.Instance.PlaySoundFX(AudioManager.SoundFXType.WhPackageArrived);
    }

    public void BoxOpeningFinished() {
        //called from animation after box opening animation
        if (OnGiftOpened != null) {
            OnGiftOpened.Invoke();
        }
    }

    public void CloseBox() {
        if (giftBox != null) {
            UIUtil.ShowHideUiElement(giftBox, false);
        }
    }
}
