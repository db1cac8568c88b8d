/*
 * Shows a roll result: the final number in large text, the calculation in smaller text and whose
 * turn it is, all tinted with the current turn's color, then pops the number in with a
 * curve-driven scale and a rumble sound. ActivateThePanel enables the object before calling
 * ShowDiceCount. ShowDiceCount1 enables itself and uses its own rule, adding addValue to a
 * product. Colors are indexed by GameManager.Instance.turnCounter.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ScoreEffectView : MonoBehaviour 
{
    public Text diceCountText;
    public Text multiplierText;
    public Text turnNameText;
    public AnimationCurve animCurve;

    /// <summary>
    /// Needs one entry per turn value; an index past the array length throws.
    /// </summary>
    public Color[] playerTurnColors;
    public Color[] shadowColors;
	
    public void ActivateThePanel(int number, int multiplier, string name, bool isSkip = false, bool isAdd = false, bool isSubtract = false)
    {
        // Enabled before ShowDiceCount calls StartCoroutine, which cannot start on an inactive
        // object.
        this.gameObject.SetActive(true);
        ShowDiceCount(number, multiplier, name, isSkip, isAdd, isSubtract);
    }

    public void ShowDiceCount1(int number, int multiplier, string name, int addValue, bool isSkip = false, bool isAdd = false, bool isSubtract = false)
    {
        this.gameObject.SetActive(true);
        diceCountText.color = playerTurnColors[GameManager.Instance.turnCounter];
        multiplierText.color = playerTurnColors[GameManager.Instance.turnCounter];
        diceCountText.GetComponent<Shadow>().effectColor = shadowColors[GameManager.Instance.turnCounter];
        diceCountText.GetComponent<Outline>().effectColor = playerTurnColors[GameManager.Instance.turnCounter];
        multiplierText.GetComponent<Shadow>().effectColor = shadowColors[GameManager.Instance.turnCounter];
        multiplierText.GetComponent<Outline>().effectColor = playerTurnColors[GameManager.Instance.turnCounter];

        turnNameText.text = name + "'s Turn";
        turnNameText.color = playerTurnColors[GameManager.Instance.turnCounter];
        // Shows the plain number when multiplier is below 2, unless both isAdd and isSubtract are
        // set. Otherwise, e.g. number 3, multiplier 2 and addValue 1 show "7" with "(3X2) + 1".
        if(multiplier < 2 && (!isAdd || !isSubtract))
        {
            diceCountText.text = number.ToString();
            multiplierText.text = string.Empty;
        }
        else
        {
            string multChar = "X";
            diceCountText.text = ((number * multiplier) + addValue).ToString();
            multiplierText.text = "(" + number.ToString() + multChar + multiplier.ToString() + ") + " + addValue;
        }
        
        // Skip replaces the number after it is computed; the calculation text stays.
        if(isSkip)
        {
            diceCountText.text = "skip";
        }
        
        StartCoroutine(DiceCountAnimation());
    }


    public void ShowDiceCount(int number, int multiplier, string name, bool isSkip = false, bool isAdd = false, bool isSubtract = false)
    {
        diceCountText.color = playerTurnColors[GameManager.Instance.turnCounter];
        multiplierText.color = playerTurnColors[GameManager.Instance.turnCounter];
        diceCountText.GetComponent<Shadow>().effectColor = shadowColors[GameManager.Instance.turnCounter];
        diceCountText.GetComponent<Outline>().effectColor = playerTurnColors[GameManager.Instance.turnCounter];
        multiplierText.GetComponent<Shadow>().effectColor = shadowColors[GameManager.Instance.turnCounter];
        multiplierText.GetComponent<Outline>().effectColor = playerTurnColors[GameManager.Instance.turnCounter];

        turnNameText.text = name + "'s Turn";
        turnNameText.color = playerTurnColors[GameManager.Instance.turnCounter];
        // Subtract takes priority over add, and add over multiply. E.g. number 5 and multiplier 3
        // show "2" and "5-3"; the result is clamped to 0..6, so 2 and 4 show "0".
        if (isSubtract)
        {
            string symbol = "-";
            diceCountText.text = Mathf.Clamp(number - multiplier, 0, 6).ToString();
            // With a zero multiplier, the calculation text keeps whatever the previous call set.
            if (multiplier != 0)
                multiplierText.text = number.ToString() + symbol + multiplier.ToString();
        }
        else if (isAdd)
        {
            string symbol = "+";
            // E.g. 4 and 2 show "6" and "4+2"; this result is not clamped.
            diceCountText.text = (number + multiplier).ToString();
            if (multiplier != 0)
                multiplierText.text = number.ToString() + symbol + multiplier.ToString();
        }
        else if (multiplier < 2)
        {
            // A multiplier of 0 or 1 shows the die value alone and clears the calculation.
            diceCountText.text = number.ToString();
            multiplierText.text = string.Empty;
        }
        else
        {
            if(multiplier != 0)
            {
                string multChar = "X";
                if (isAdd)
                {
                    multChar = "+";
                    diceCountText.text = (number + multiplier).ToString();
                }
                else if (isSubtract)
                {
                    multChar = "-";
                    diceCountText.text = Mathf.Clamp(number - multiplier, 0, 6).ToString();
                }
                else
                {
                    // multiplier is at least 2 here, e.g. 3 and 2 show "6" and "3X2".
                    diceCountText.text = (number * multiplier).ToString();
                }
                multiplierText.text = number.ToString() + multChar + multiplier.ToString();
            }
            else
            {
                multiplierText.text = string.Empty;
            }
        }

        if (isSkip)
        {
            diceCountText.text = "skip";
        }
        
        StartCoroutine(DiceCountAnimation());
    }

    /// <summary>
    /// Scales the number from zero toward 1.5 along animCurve over time seconds; Vector3.Lerp
    /// clamps its t, so curve values outside 0..1 hold at the ends.
    /// </summary>
    IEnumerator DiceCountAnimation(float time = 0.5f)
    {
        float i = 0.0f;
        Transform target = diceCountText.transform;
        Vector3 tempScale = Vector3.zero;

        // The sound plays once at the start of each pop.
        SoundManager.soundInstance.PlayScoreRumble();

        while (i < 1.0f)
        {
            i += Time.deltaTime / time;
            target.localScale = Vector3.Lerp(tempScale, Vector3.one * (1.5f), animCurve.Evaluate(i));
            yield return 0;
        }
    }
}
