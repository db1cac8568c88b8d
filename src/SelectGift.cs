/*
 * Hands out the prize list in order as gift boxes are clicked. Each unopened box reveals the next
 * prize, switches to the open sprite and advances giftsOpened.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class SelectGift : MonoBehaviour
{
    public List<Reward> prize;
    public static SelectGift instance;
    public Sprite openBoxSprite;
    public Text prizeText;
    int giftsOpened;
    void OnEnable()
    {
        prizeText.text = "You have " + prize.Count + " gift boxes available. Click on Gift to open.";
    }

    public void OnOpenGift(Gift gift)
    {
        // Once giftsOpened reaches the prize count, a click only reports that all gifts are open.
        // This also keeps prize[giftsOpened] in range below.
        if (prize.Count == giftsOpened)
        {
            prizeText.text = "You have Opend all the available gifts.";
            return;
        }
        if (!gift.isOpen)
        {
            prizeText.text = "Congratulations....!!!! You Won " + prize[giftsOpened].numberOfRewards + " " + prize[giftsOpened].rewardType;
            gift.boxImage.sprite = openBoxSprite;
            gift.isOpen = true;
            giftsOpened++;
        }
        else
        {
            prizeText.text = "It's already open Choose some other gift.";
        }
    }
}
