/*
 * A higher, same or lower guessing game. The player picks -1, 0 or 1, the text flickers random
 * numbers for a moment, then a final number from 1 to maxNumber is drawn and compared with the
 * previous draw. The result is logged.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UpSideDown : MonoBehaviour
{
    public int maxNumber;
    public Text textNumber;
    int number;
    bool isGenerating;

    public List<Reward> rewards;
    int previousNumber;
    int selectionID;

    int winCounter;

    public void OnChoiceSelection(int choiceID)
    {
        selectionID = choiceID;
        // With ints, Random.Range(1, 3) gives a flicker lasting 1 or 2 seconds.
        StartCoroutine(GenerateRandomNumber(GetRandomNumber(1,3)));
    }

    int GetRandomNumber(int min, int max)
    {
        return Random.Range(min, max);
    }

    void CheckForAnswer()
    {
        winCounter ++;
        // Selection -1 wins when the new number is lower, 0 when it is equal, and 1 when it is
        // higher. The first round compares against previousNumber's default of 0.
        if (number < previousNumber && selectionID == -1)
        {
            Debug.Log("True");
        }
        else if (number == previousNumber && selectionID == 0)
        {
            Debug.Log("True");
        }
        else if (number > previousNumber && selectionID == 1)
        {
            Debug.Log("True");
        }
        else
        {
            Debug.Log("False");
        }
    }

    IEnumerator GenerateRandomNumber(float time)
    {
        float i = 0.0f;
        while (i < 1.0f)
        {
            i += Time.deltaTime / time;
            textNumber.text = GetRandomNumber(1, maxNumber + 1).ToString();
            yield return 0;
        }

        number = GetRandomNumber(1, maxNumber + 1);
        textNumber.text =number.ToString();
        CheckForAnswer();
        // The number is stored only after the check, so the next round compares against this draw.
        previousNumber = number;
    }
}
