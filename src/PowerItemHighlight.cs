using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Implements scalling the power item (UpgradeItem) it is attached with changing the normalized threshHold value 
/// from min to max using animation curve with reftence to time.
/// </summary>
public class PowerItemHighlight : MonoBehaviour
{
    public Vector3 threshHoldVector; 
    public float speed;
    public AnimationCurve highlightCurve;
    private float animationValue;
    private float rate;

    /// <summary>
    /// The cycle starts a quarter of the way into the curve each time the item is enabled. rate
    /// means one full cycle takes speed seconds, and a speed of zero gives an infinite rate.
    /// </summary>
    private void OnEnable()
    {
        rate = 1 / speed;
        animationValue = 0.25f;
    }

    void Update()
    {
        animationValue += Time.deltaTime * rate;
        // The scale swings between one minus and one plus threshHoldVector, as the curve value
        // moves from 0 to 1.
        transform.localScale = Vector3.Lerp(Vector3.one - threshHoldVector, Vector3.one + threshHoldVector, highlightCurve.Evaluate(animationValue));

        if (animationValue > 1)
        {
            animationValue = 0;
        }
    }
}
