/*
 * Shows one achievement row: Set writes the title and description, swaps the icon and turns on
 * exactly one of the lock and unlock markers.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.AchievementSystem
{
    public class AchievementElement : MonoBehaviour
    {
        public Text titleText;
        public Text descriptionText;
        public Image iconImage;

        public GameObject lockIcon;
        public GameObject unlockIcon;
        // Use this for initialization
        void Start()
        {
        }

        public void Set(string title, string description, Sprite icon, bool isUnloacked)
        {
            titleText.text = title;
            descriptionText.text = description;

            // A null icon leaves the previous sprite in place, which matters because
            // AchievementView reuses rows for different achievements.
            if (icon != null)
            {
                iconImage.sprite = icon;
            }

            if (isUnloacked)
            {
                unlockIcon.SetActive(true);
                lockIcon.SetActive(false);
            }
            else
            {
                lockIcon.SetActive(true);
                unlockIcon.SetActive(false);
            }

        }
    }
}
