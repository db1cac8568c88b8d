/*
 * Lists the achievements returned by AchievementManager as AchievementElement rows under content,
 * reusing rows already created and instantiating more as needed. Enabling the object schedules
 * ShowView after a quarter second; ShowView refreshes the rows and shows the reward button only
 * when the current group is complete. Claiming the reward adds coins and XP, draws a new group
 * with a full reset, and refreshes the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.AchievementSystem
{
    public class AchievementView : MonoBehaviour
    {
        public RectTransform content;

        public GameObject achievementElement;
        public GameObject rewardButton;

        private List<AchievementElement> achievementElements = new List<AchievementElement>();
        private List<Achievement> achievements = new List<Achievement>();

        private void OnEnable()
        {
            // Delayed by name through Invoke, so ShowView must keep its name.
            Invoke("ShowView", 0.25f);
        }

        public void ShowView()
        {
            gameObject.SetActive(true);
            SetAchievements();
            // Moved after all rows so the button sits at the end of the list.
            rewardButton.transform.SetAsLastSibling();

            if (AchievementManager.Instance.CurrentGroupUnlocked)
            {
                rewardButton.SetActive(true);
            }
            else
            {
                rewardButton.SetActive(false);
            }
        }

        public void HideView()
        {
            gameObject.SetActive(false);
        }

        public void OnClaimReward()
        {
            DataManager.Instance.gameCoins += 200;
            DataManager.Instance.gameXP += 100;

            AchievementManager.Instance.MakeNewGroup(true);
            ShowView();
        }

        private void SetAchievements()
        {
            bool unloacked = false;
            achievements = AchievementManager.Instance.GetAchievements();

            for (int i = 0; i < achievements.Count; i++)
            {
                unloacked = AchievementManager.Instance.IsAchievementUnloacked(achievements[i].Id);
                
                // Row i is reused when it exists; otherwise a new row is appended, which keeps
                // rows aligned with achievement indices.
                if (i < achievementElements.Count)
                {
                    UpdateElement(achievements[i].Name, achievements[i].Description , achievements[i].AchievementSprite , unloacked , i);
                }
                else
                {
                    AddElement(achievements[i].Name, achievements[i].Description, achievements[i].AchievementSprite, unloacked);
                }
            }
            
        }

        private void AddElement(string title, string description, Sprite icon, bool unloacked)
        {
            GameObject element = Instantiate(achievementElement) as GameObject;
            element.transform.SetParent(content);
            // SetParent keeps world position by default, which can change the local scale, so it
            // is set back to one.
            element.transform.localScale = Vector3.one;
            achievementElements.Add(element.GetComponent<AchievementElement>());
            achievementElements[achievementElements.Count - 1].Set(title, description, icon, unloacked);
        }

        private void UpdateElement(string title, string description, Sprite icon, bool unloacked , int index)
        {
            achievementElements[index].Set(title, description, icon, unloacked);
        }
    }
}
