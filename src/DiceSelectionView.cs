/*
 * Spins the displayed dice with mouse drags while the left button is held. The arrow handlers step
 * a label index with wraparound and slide diceLabelParent to an x offset of spacing times index.
 */
using UnityEngine;

public class DiceSelectionView : MonoBehaviour {

    public Transform diceLabelParent;
    public float averageXPositionForMove;
    public int totalNumberOfDices;
    public Vector3[] positions;
    public Camera diceCam;
    public Rigidbody currentDiceRigidbody;
    public Transform currentDice;
    private int currentDiceNumber;

	void Start () {
	
	}
	
	void Update () {

        if (Input.GetMouseButton(0)) {
            
            Vector3 mousePosition = diceCam.ScreenToViewportPoint(Input.mousePosition);

            // Horizontal mouse motion torques about the vertical axis, with the sign flipped.
            // Vertical motion torques about the right axis. Acceleration mode makes the spin
            // ignore the body's mass.
            currentDiceRigidbody.AddTorque(-Vector3.up * Input.GetAxis("Mouse X") * 50, ForceMode.Acceleration);
            currentDiceRigidbody.AddTorque(Vector3.right * Input.GetAxis("Mouse Y") * 50, ForceMode.Acceleration);
        }
    }

    public void OnRightArrow() {
        currentDiceNumber++;
        if (currentDiceNumber == totalNumberOfDices) {
            currentDiceNumber = 0;
        }
        UIManager2.instance.MoveAnObject(diceLabelParent, new Vector3(averageXPositionForMove * currentDiceNumber, 0, 0), Vector3.one, 0.5f);
    }

    public void OnLeftArrow() {

        currentDiceNumber--;
        // Stepping below zero wraps to the last dice.
        if (currentDiceNumber < 0) {
            currentDiceNumber = totalNumberOfDices - 1;
        }
        UIManager2.instance.MoveAnObject(diceLabelParent, new Vector3(averageXPositionForMove * currentDiceNumber, 0, 0), Vector3.one, 0.5f);
    }

    public void OnBack() {
        gameObject.SetActive(false);
    }
}
