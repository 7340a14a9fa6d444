/*
 * Floating number effect: Init builds a colored, signed amount string with an icon chosen by the
 * effect type. The text then accelerates toward a point offset by 0.6 on each axis and, once
 * there, stays for the lifetime given to Init before it is returned.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// Particle to show number rising above the target position in 3D space - used to show stat changes above object
/// </summary>
public class WorldParticleText : WorldParticle
{
    // values to reuse params
    public const int DefaultTextSize = 72;
    public const float DefaultScale = 1f;
    public const float DefaultLifetime = 0.5f;
    // same as above
    private float lifetime;
    // particle text
    private TextMeshProUGUI particleText;

    // how fast/will the coin be gravitationed towards target - the higher the more instant
    private float gravityIntensity = 15f;
    // defines how close can the coin get to target to complete the mission
    private float targetTreshold = .05f;
    private Vector3 coinSpeed = Vector3.zero;

    protected override float LifeTime
    {
        get
        {
            return lifetime;
        }
    }

    // target to fly to
    public Vector3 target;


    protected override void OnAwake()
    {
        base.OnAwake();

        if (particleText == null)
        {
            particleText = GetComponentInChildren<TextMeshProUGUI>();
        }
    }

    /// <summary>
    /// Init specific to text particles
    /// </summary>
    /// <param name="textType"></param>
    /// <param name="amount"></param>
    /// <param name="worldPos"></param>
    /// <param name="textScale"></param>
    /// <param name="lifetime"></param>
    public void Init(WorldVFXType textType, int amount, Vector3 worldPos, float textScale, float lifetime)
    {
        // Must be stored before the base Init, which reads LifeTime to set the countdown.
        this.lifetime = lifetime;
        Init(textType, worldPos);
        // From rest with a pull of 15, the text covers about 1.04 units in roughly 0.37 seconds
        // before the lifetime countdown starts.
        target = worldPos + new Vector3(0.6f, 0.6f, 0.6f);

        // Zero and positive amounts are green and negative ones red; money effects always use
        // light gold.
        string color = amount >= 0 ? Constants.HexColorGreen : Constants.HexColorRed;
        if (ParticleType == WorldVFXType.WorldMoneyStringUp)
        {
            color = Constants.HexColorLightGold;
        }

        // Only positive amounts get a plus, since a negative number already carries its minus and
        // zero gets no sign.
        string plus = amount > 0 ? "+" : string.Empty;
        string amountStr = UIUtil.GetColoredText(color, plus, Mathf.RoundToInt(amount).ToString());
        // Types not matched below keep the heart icon.
        UIUtil.IconType icon = UIUtil.IconType.Heart;

        if (ParticleType == WorldVFXType.WorldHappinessUp)
        {
            // An amount of zero shows the sad face icon.
            icon = amount > 0 ? UIUtil.IconType.HappyFace : UIUtil.IconType.SadFace;
        }
        else if (ParticleType == WorldVFXType.WorldEnergyLossUp)
        {
            icon = UIUtil.IconType.Energy;
        }
        else if (ParticleType == WorldVFXType.WorldHealthUp)
        {
            icon = UIUtil.IconType.RedCross;
        }
        else if (ParticleType == WorldVFXType.WorldExpStringUp)
        {
            icon = UIUtil.IconType.Star;
        }

        // Money text gets no icon.
        string result =  ParticleType == WorldVFXType.WorldMoneyStringUp ? amountStr : amountStr + UIUtil.GetInlineIcon(icon);

        if (particleText != null)
        {
            particleText.text = result;
            // For example, a textScale of 1.5 gives a font size of 108.
            particleText.fontSize = textScale * DefaultTextSize;
        }

        coinSpeed = Vector3.zero;
        endedEffect = false;
    }

    protected override void Update()
    {
        // The base update runs first and returns while endedEffect is false, so the countdown
        // begins on the frame after the motion ends.
        base.Update();

        if (!endedEffect)
        {
            // move the object in the position we want, and also add more and more speed towards the end - ratio with the distance between target and current position
            // needed to show the complexity of the effect
            transform.position += coinSpeed * Time.deltaTime;
            coinSpeed += (gravityIntensity * (target - transform.position).normalized) * Time.deltaTime;

            // finishing the animation, once the object is close to the target
            if (Vector3.Distance(target, transform.position) < targetTreshold || transform.position.y > target.y)
            {
                endedEffect = true;
            }
        }
    }
}
