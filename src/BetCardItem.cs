/*
 * Fills one bet room card from the DataManager room entry at its index and opens the online game
 * options when the player can afford the entry fee. Otherwise it shows a message.
 */
using UnityEngine;
using UnityEngine.UI;

public class BetCardItem : MonoBehaviour
{
    public Text roomName;
    public Text betAmount;
    public Text winAmount;
    public Text winGems;
    public Text winXP;

    [HideInInspector]
    public int cardIndex;

    public void SetCardValue(int cardIndex)
    {
        this.cardIndex = cardIndex;
        RoomAttributes room = DataManager.Instance.multiPlayerRoomProperties[cardIndex];
        roomName.text = room.roomName;
        betAmount.text = "" + room.entryFee;
        // The shown win is the entry fee times 1.5, so a fee of 100 displays "150".
        winAmount.text = "" + (room.entryFee * 1.5f);
        winXP.text = "" + room.winMaxXP;
        winGems.text = "" + room.winMinimumGems + " - " + room.winMaximumGems;
    }

    public void OnSelect()
    {
        // The affordability check parses the bet text set in SetCardValue, so that text must stay
        // a plain number.
        if (DataManager.Instance.gameCoins >= double.Parse(betAmount.text))
        {
            MultiPlayerManager.selectedRoom = cardIndex;
            MainUIManager.instance.onlineGameOptionView.gameObject.SetActive(true);
            MainUIManager.instance.multiplayerBetRoomPanel.gameObject.SetActive(false);
            Singleton<AnalyticsManager>.Instance.LogEvent("Room Selection", "Selected Room : " + (cardIndex + 1), "Selected Room : " + (cardIndex + 1), 1);
        }
        else
        {
            MessageView msg = MainUIManager.instance.messageView;
            msg.ShowView("Sorry! Not enough coins to enter into this room.");
        }
    }
}
