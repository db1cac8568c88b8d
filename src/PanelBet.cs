/*
 * Builds a horizontal carousel of bet room cards, one per entry in the DataManager room list, and
 * lets the player move through it by swipe or buttons and pick a room. currentRoomCounter is the
 * index of the centred card. Each move shifts the container 600 units and animates the card scales
 * between full size and 0.8. isMoving blocks new moves until the animation ends. Selecting a room
 * checks the player's coins against the card's bet text and then starts a normal online game
 * through NodeCreateJoinRoom.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class PanelBet : MonoBehaviour, IScreenTransition
{
    public GameObject betPrefab;
    public Transform betItemContainer;
    public AnimationCurve motionCurve;
    public AnimationCurve mainScaleCurve;
    public AnimationCurve scaleCurve;

    public List<BetCardItem> allRooms = new List<BetCardItem>();

    /// <summary>
    /// Index into allRooms of the centred card; the move guards keep it between 0 and
    /// allRooms.Count - 1.
    /// </summary>
    int currentRoomCounter = 0;
    bool isMoving = false;
    float startXPosition;

    internal int selectedItem;

    void Start()
    {
        LoadAllBetRooms();
    }

    void Update()
    {
        CheckForSwipe();
    }

    public void OpenThisScreen(float animationTime)
    {
        this.gameObject.SetActive(true);
    }

    public void CloseThisScreen(float animationTime)
    {
        this.gameObject.SetActive(false);
    }

    public void LoadAllBetRooms() //Loads All The Room Prefabs
    {
        for (int i = 0; i < DataManager.Instance.multiPlayerRoomProperties.Count; i++)
        {
            GameObject betObj = Instantiate(betPrefab) as GameObject;
            betObj.transform.SetParent(betItemContainer);
            // Only the first card starts at full size, matching currentRoomCounter starting at 0.
            if (i == 0)
                betObj.transform.localScale = Vector3.one;
            else
                betObj.transform.localScale = Vector3.one * 0.8f;
            BetCardItem theBetCardItem = betObj.GetComponent<BetCardItem>();
            theBetCardItem.SetCardValue(i);
            allRooms.Add(theBetCardItem);
        }
    }

    public void OnChangeRoom(int direction)
    {
        // Direction +1 moves back to the previous room and -1 forward, so the counter changes by
        // minus the direction: at room 2, +1 gives room 1 and shifts the container 600 units
        // right.
        if (direction == +1 && currentRoomCounter > 0 || direction == -1 && currentRoomCounter < allRooms.Count - 1)
        {
            if (!isMoving)
            {
                isMoving = true;
                currentRoomCounter = currentRoomCounter - direction;
                StartCoroutine(MoveAnimation(direction));
            }
        }
    }

    public void OnSelectRoom()
    {
        if (DataManager.Instance.gameCoins >= double.Parse(allRooms[currentRoomCounter].betAmount.text))
        {
            // Character index 0 is replaced by 1 when no character purchase is recorded.
            if (DataManager.Instance.selectedCharacterIndex == 0 && DataManager.Instance.isCharacterPurchased == false)
            {
                DataManager.Instance.selectedCharacterIndex = 1;
            }
            MultiPlayerManager.selectedRoom = currentRoomCounter;
            Debug.LogWarning("MultiPlayerManager.selectedRoom : " + MultiPlayerManager.selectedRoom);
            NodeCreateJoinRoom.Instance.StartGameTest(NodeCreateJoinRoom.GameMode.NORMAL);
            gameObject.SetActive(false);
        }
        else
        {
            MainUIManager.instance.panelNotEnoughCoins.gameObject.SetActive(true);
        }
    }

    #region SWIPE RELATED FUNCTIONS

    void CheckForSwipe()
    {
        if (isMoving == false)
        {
            if (Input.GetMouseButtonDown(0))
            {
                startXPosition = Input.mousePosition.x;
            }
            if (Input.GetMouseButtonUp(0))
            {
                // A release more than 50 pixels right of the press goes to the previous room and
                // one more than 50 pixels left goes to the next; shorter drags change nothing.
                if (Input.mousePosition.x - 50 > startXPosition && currentRoomCounter > 0)
                {
                    currentRoomCounter--;
                    StartCoroutine(MoveAnimation(+1));
                }
                else if (Input.mousePosition.x + 50 < startXPosition && currentRoomCounter < allRooms.Count - 1)
                {
                    currentRoomCounter++;
                    StartCoroutine(MoveAnimation(-1));
                }
            }
        }
    }

    IEnumerator MoveAnimation(int direction, float time = .5f)
    {
        isMoving = true;
        Vector3 targetPosition = betItemContainer.transform.localPosition, tempPostion = betItemContainer.transform.localPosition;
        targetPosition.x += 600 * direction;
        float rate = 1 / time;
        float i = 0;
        while (i < 1)
        {
            i += Time.deltaTime * rate;
            betItemContainer.transform.localPosition = Vector3.Lerp(tempPostion, targetPosition, motionCurve.Evaluate(i));
            // The card at the already-updated counter grows from 0.8 to full size, while each
            // existing neighbour is driven from 1 down to 0.8 by scaleCurve.
            allRooms[currentRoomCounter].transform.localScale = Vector3.Lerp(Vector3.one * 0.8f, Vector3.one, mainScaleCurve.Evaluate(i));
            if (currentRoomCounter != allRooms.Count - 1)
            {
                allRooms[currentRoomCounter + 1].transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 0.8f, scaleCurve.Evaluate(i));
            }
            if (currentRoomCounter != 0)
            {
                allRooms[currentRoomCounter - 1].transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 0.8f, scaleCurve.Evaluate(i));
            }
            yield return 0;
        }
        isMoving = false;
    }
    #endregion
}
