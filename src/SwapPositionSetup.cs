/*
 * Drives the floating swap display: it clones both players' models into two slots, shows their
 * square numbers and names, and fires its animator after a one-second delay. The caller sets
 * characters, stair numbers and names before calling StartAnimation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SwapPositionSetup : MonoBehaviour
{

    public Transform rootTransform;
    public Animator thisAnimator;

    public Transform greenSwapCharacterParent;
    public Transform redSwapCharacterParent;
    public Transform greenSwapParticleTrans;
    public Transform redSwapParticleTrans;
    public TextMesh greenSwapStairTextMesh;
    public TextMesh redSwapStairTextMesh;
    public TextMesh greenSwapNameTextMesh;
    public TextMesh redSwapNameTextMesh;
    public Transform greenSwapStairTrans;
    public Transform redSwapStairTrans;
    public GameObject swapIconGO;

    private int greenStairPos;
    private int redStairPos;

    private GameObject greenCharacterClone;
    private GameObject redCharacterClone;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Keeps both clones turned toward the main camera every frame once SetCharacter has
        // created them.
        if (greenCharacterClone != null && redCharacterClone != null)
        {
            greenCharacterClone.transform.rotation = Quaternion.LookRotation(Camera.main.transform.position - greenCharacterClone.transform.position);
            redCharacterClone.transform.rotation = Quaternion.LookRotation(Camera.main.transform.position - redCharacterClone.transform.position);
        }
    }

    public void StartAnimation()
    {
        StartCoroutine(StartAnimationByDelay());
    }

    public void SetCharacter(GameObject greenSwapCharacter, GameObject redSwapCharacter, int greenStairPos, int redStairPos)
    {
        // The clones copy live player objects, so their CharacterController, CharacterMotor and
        // PlayerControl are switched off to stop them acting as players; each is then placed at
        // its slot's origin at unit scale.
        greenCharacterClone = (GameObject)Instantiate(greenSwapCharacter, Vector3.zero, Quaternion.identity);
        greenCharacterClone.GetComponent<CharacterController>().enabled = false;
        greenCharacterClone.GetComponent<CharacterMotor>().enabled = false;
        greenCharacterClone.GetComponent<PlayerControl>().enabled = false;
        greenCharacterClone.transform.SetParent(greenSwapCharacterParent);
        greenCharacterClone.transform.localScale = Vector3.one;
        greenCharacterClone.transform.localPosition = Vector3.zero;
        greenCharacterClone.transform.rotation = Quaternion.LookRotation(Camera.main.transform.position - greenCharacterClone.transform.position);

        redCharacterClone = (GameObject)Instantiate(redSwapCharacter, Vector3.zero, Quaternion.identity);
        redCharacterClone.GetComponent<CharacterController>().enabled = false;
        redCharacterClone.GetComponent<CharacterMotor>().enabled = false;
        redCharacterClone.GetComponent<PlayerControl>().enabled = false;
        redCharacterClone.transform.SetParent(redSwapCharacterParent);
        redCharacterClone.transform.localScale = Vector3.one;
        redCharacterClone.transform.localPosition = Vector3.zero;
        redCharacterClone.transform.rotation = Quaternion.LookRotation(Camera.main.transform.position - redCharacterClone.transform.position);

        // Compares the parameters rather than the fields, which SetStairPos fills later. When
        // green's square is not lower than red's, the two particle effects trade parents and the
        // swap icon is mirrored on x, with y and z set to 4.
        if (greenStairPos >= redStairPos)
        {
            greenSwapParticleTrans.SetParent(redSwapCharacterParent.parent);
            greenSwapParticleTrans.localPosition = Vector3.zero;

            redSwapParticleTrans.SetParent(greenSwapCharacterParent.parent);
            redSwapParticleTrans.localPosition = Vector3.zero;

            swapIconGO.transform.localScale = new Vector3(-swapIconGO.transform.localScale.x, 4, 4);
        }
    }

    public void SetStairPos(int greenPos, int redPos)
    {
        greenStairPos = greenPos;
        redStairPos = redPos;

        greenSwapStairTextMesh.text = greenStairPos.ToString();
        redSwapStairTextMesh.text = redStairPos.ToString();
    }

    public void SetName(string greenName, string redName)
    {
        greenSwapNameTextMesh.text = greenName;
        redSwapNameTextMesh.text = redName;
    }

    /// <summary>
    /// Swaps only the two name texts; the stair numbers and clones stay where they are.
    /// </summary>
    public void InvertPos()
    {
        string tempName = greenSwapNameTextMesh.text;
        greenSwapNameTextMesh.text = redSwapNameTextMesh.text;
        redSwapNameTextMesh.text = tempName;
    }

    private IEnumerator StartAnimationByDelay()
    {
        // Waits one second before firing the animator's Start trigger.
        yield return new WaitForSeconds(1);
        thisAnimator.SetTrigger("Start");
    }


    public void OnAnimationOver90Percent()
    {
    }

    public void OnAnimationOver()
    {
    }

    public void DitachStairText()
    {
        // Moves both stair labels under rootTransform, so they no longer follow their former
        // parents, then shows the swap icon.
        greenSwapStairTrans.SetParent(rootTransform);
        redSwapStairTrans.SetParent(rootTransform);

        swapIconGO.SetActive(true);

    }

}
