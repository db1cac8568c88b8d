/*
 * Pops up a notice when AchievementManager reports an unlock: the handler fills the title,
 * description and icon, then ShowAchievement slides the panel up and fades it in, and
 * HideAchievement fades it out after a pause. Handlers are attached to the manager's static events
 * in Start and detached in OnDestroy. The object needs a CanvasGroup and a RectTransform, fetched
 * in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using com.AchievementSystem;

namespace com.AchievementSystem
{
    public class AchievementNotifierView : MonoBehaviour
    {
        public Text titleText;
        public Text descriptionText;
        public Image iconImage;

        public AnimationCurve transitionCurve;
        public float transitionTime = 0.5f;

        private CanvasGroup canvasGroup;
        private RectTransform rectTransform;

        // Use this for initialization
        void Start()
        {
            // Subscribed to static events; the handlers are removed again in OnDestroy.
            AchievementManager.onAchievementCompleted += OnAchievementCompleted;
            AchievementManager.onAchievementGroupCompleted += OnAchievementGroupCompleted;

            canvasGroup = GetComponent<CanvasGroup>();
            rectTransform = GetComponent<RectTransform>();
        }
        void OnDestroy()
        {
            AchievementManager.onAchievementCompleted -= OnAchievementCompleted;
            AchievementManager.onAchievementGroupCompleted -= OnAchievementGroupCompleted;
        }

        // Update is called once per frame
        void Update()
        {

        }

        private void OnAchievementCompleted(Achievement achievement)
        {
            Debug.Log("Achievement complete : " + achievement.Name);
            titleText.text = achievement.Name;
            descriptionText.text = achievement.Description;
            iconImage.sprite = achievement.AchievementSprite;

            // Started by name, so the coroutine method must keep this exact name.
            StartCoroutine("ShowAchievement");
        }

        private void OnAchievementGroupCompleted(int currentGroup)
        {
            Debug.Log("Current Group Completed");
        }

        IEnumerator ShowAchievement()
        {
            float i = 0;
            // Progress runs from 0 to 1; with transitionTime 0.5 the rate is 2, so the slide takes
            // about half a second of frames.
            float rate = 1 / transitionTime;

            while (i < 1)
            {
                i += Time.deltaTime * rate;
                rectTransform.anchoredPosition = Vector2.Lerp(new Vector2(0, 0), new Vector2(0, 200), transitionCurve.Evaluate(i));
                canvasGroup.alpha = Mathf.Lerp(0, 1, transitionCurve.Evaluate(i));
                yield return null;
            }
            // Holds the notice for 2 seconds before fading.
            StartCoroutine("HideAchievement", 2.0f);
        }

        IEnumerator HideAchievement(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            float i = 0;
            // Fades in half the show time: 0.25 seconds when transitionTime is 0.5. Only alpha
            // changes, so the panel stays at its raised position.
            float rate = 1 / (transitionTime * 0.5f);

            while (i < 1)
            {
                i += Time.deltaTime * rate;
                canvasGroup.alpha = Mathf.Lerp(1, 0, transitionCurve.Evaluate(i));
                yield return null;
            }
        }
    }
}
