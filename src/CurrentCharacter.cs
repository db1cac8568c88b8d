/*
 * Spins the first child of currentCharacter around the world up axis while the left mouse button
 * is held, using horizontal drag.
 */
using UnityEngine;

public class CurrentCharacter : MonoBehaviour

{
  public Transform currentCharacter;
  float magnitude;
  Vector3 startingPositioin;
  Vector3 endingPosition;
  // Update is called once per frame
  private void Update()
  {
    if (Input.GetMouseButtonDown(0))
    {

      Debug.Log("mouse pos : " + Input.mousePosition);
    }

    CurrentCharacterRotation();




  }
  void CurrentCharacterRotation()
  {
    if (Input.GetMouseButtonDown(0))
    {
      startingPositioin = Input.mousePosition;
    }

    if (Input.GetMouseButton(0))
    {
      endingPosition = Input.mousePosition;
      // The start position is reset each frame, so this is the per-frame delta: dragging 20 px
      // left gives 20.
      magnitude = startingPositioin.x - endingPosition.x;
      currentCharacter.GetChild(0).RotateAround(Vector3.up, magnitude * Time.deltaTime * 0.1f);
      startingPositioin = endingPosition;


    }
    Debug.Log("Magnitude :- " + magnitude + "  " + Screen.width + "  " + Screen.height);
  }
}
