/*
 * A UI progress bar with a fill image, a value text and a title text. Fill can be set directly,
 * from a min/max ratio, or animated over a quarter second toward a value placed within a range.
 * The value text can be animated as a counting number over a tenth of a second. Both animations
 * share currentAnimValue as the value they start from. Each kind of animation keeps a single
 * coroutine handle, so starting a new one stops the previous run. Both are skipped while
 * HossimSettings.IsTesting is set.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class LoaderBar : MonoBehaviour
{
    public Image BarFillImage;
    public TextMeshProUGUI BarText;
    public TextMeshProUGUI BarTitleText;
    /// <summary>
    /// The bar and text animations both start from this value. It is -1 until the first animation
    /// runs, so the first lerp starts at -1.
    /// </summary>
    long currentAnimValue = -1;
    float textAnimTime = .1f;
    float barFillAnimTime = .25f;
    Coroutine barFillRoutine;
    Coroutine textChangeRoutine;

    public virtual void ChangeBarFill(float fill)
    {
        if (BarFillImage != null)
        {
            BarFillImage.fillAmount = fill;
        }
    }

    /// <summary>
    /// Sets the fill to min/max, or to 0 when max is 0; reverse flips it. For example, min 3 and
    /// max 4 with reverse gives 1 - 0.75 = 0.25.
    /// </summary>
    public virtual void ChangeBarFill(float min, float max, bool reverse = false)
    {
        float fill = 0;
        if (max != 0)
        {
            fill = min / max;
        }

        if (reverse)
        {
            fill = 1 - fill;
        }

        ChangeBarFill(fill);
    }

    public void ChangeBarFillColor(Color color)
    {
        if (BarFillImage != null)
        {
            BarFillImage.color = color;
        }
    }

    /// <summary>
    /// Restarts only when the target differs from the value being shown. Any running fill is
    /// stopped first, so two coroutines never write the bar at once.
    /// </summary>
    public void RestartBarFillAnimation(long targetValue, long fillStart, long fillEnd)
    {
        if (HossimSettings.IsTesting)
        {
            return;
        }

        if (targetValue != currentAnimValue)
        {
            if (barFillRoutine != null)
            {
                StopCoroutine(barFillRoutine);
            }
            barFillRoutine = StartCoroutine(SimpleBarFillAnim(currentAnimValue, targetValue, fillStart, fillEnd));
        }
    }

    IEnumerator SimpleBarFillAnim(long startingValue, long targetValue, long fillStart, long fillEnd)
    {
        float timer = 0;

        // Maps the animated value into the fillStart..fillEnd range: value 50 in the range 0 to
        // 200 gives 0.25. An empty range uses a divisor of 1 so there is no division by zero.
        float divisor = fillEnd - fillStart;
        if (divisor == 0)
        {
            divisor = 1;
        }

        while (timer < barFillAnimTime)
        {
            float progress = timer / barFillAnimTime;
            float lerp = Mathf.Lerp(startingValue, targetValue, progress);
            currentAnimValue = (long)lerp;

            float barFill = (lerp - fillStart) / (divisor);
            ChangeBarFill(barFill);

            timer += Time.deltaTime;
            yield return null;
        }

        // After the loop the exact target is applied, because the last lerp step stops short of
        // progress 1.
        currentAnimValue = targetValue;
        float returnBarFill = (currentAnimValue - fillStart) / (divisor);
        ChangeBarFill(returnBarFill);
    }

    public void ChangeText(string newText)
    {
        if (BarText != null && newText != null)
        {
            BarText.text = newText;
        }
    }

    public void ChangeTitleText(string newText)
    {
        if (BarTitleText != null && newText != null)
        {
            BarTitleText.text = newText;
        }
    }

    /// <summary>
    /// labelValue and textColor are passed to NumberToLabeledText on every frame of the animation.
    /// The coroutine rewrites currentAnimValue each frame until it ends on newAmount.
    /// </summary>
    public void RestartTextAnimation(long newAmount, long labelValue = -1, string textColor = null)
    {
        if (HossimSettings.IsTesting)
        {
            return;
        }

        if (newAmount != currentAnimValue)
        {
            if (textChangeRoutine != null)
            {
                StopCoroutine(textChangeRoutine);
            }
            textChangeRoutine = StartCoroutine(SimpleTextChangeAnim(currentAnimValue, newAmount, labelValue, textColor));
            currentAnimValue = newAmount;
        }
    }

    /// <summary>
    /// Quick-and-dirty text lerping over time
    /// Defers from the main function because it's entirely text-based
    /// and the main function also includes bar fill updating
    /// </summary>
    IEnumerator SimpleTextChangeAnim(long startingValue, long targetValue, long labelValue, string textColor)
    {
        float timer = 0;
        while (timer < textAnimTime)
        {
            float progress = timer / textAnimTime;
            currentAnimValue = (long)Mathf.Lerp(startingValue, targetValue, progress);
            var text = NumberToLabeledText(currentAnimValue, labelValue, textColor);
            ChangeText(text);

            timer += Time.deltaTime;
            yield return null;
        }

        currentAnimValue = targetValue;
        ChangeText(NumberToLabeledText(currentAnimValue, labelValue, textColor));
    }

    /// <summary>
    /// A negative labelValue gives just the number; otherwise the number and the label are joined
    /// with a slash, so 3 and 10 give "3/10". A non-null textColor wraps the result with
    /// UIUtil.GetColoredText.
    /// </summary>
    public static string NumberToLabeledText(long number, long labelValue, string textColor)
    {
        string text = string.Empty;
        if (labelValue < 0)
        {
            text = number.ToString();
        }
        else
        {
            text = number.ToString() + "/" + labelValue.ToString();
        }

        if (textColor != null)
        {
            text = UIUtil.GetColoredText(textColor, text);
        }

        return text;
    }
}
