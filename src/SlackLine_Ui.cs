/*
 * Shows a balance value on a slider whose range runs from minus to plus slacklineScript's
 * threshold.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlackLine_Ui : MonoBehaviour
{
    public SlacklineScript slacklineScript;
    public Slider balanceSlider;

    void Start()
    {
        // The range is read once at Start, so a threshold of 30 gives -30 to 30.
        balanceSlider.minValue = -slacklineScript.balanceThreshold;
        balanceSlider.maxValue = slacklineScript.balanceThreshold;
    }

    public void UpdateValue(float balanceLevel)
    {
        balanceSlider.value = balanceLevel;
    }

}
