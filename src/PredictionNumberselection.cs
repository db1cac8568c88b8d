/*
 * Holds a number label and a selection flag for one choice.
 */
using UnityEngine;
using UnityEngine.UI;

public class PredictionNumberselection : MonoBehaviour 
{
    public Text numbers;
    public bool isSelected;

}
