/*
 * Holds one gift box's opened flag and image, and resets it to closed on enable.
 */
using UnityEngine;
using UnityEngine.UI;

    public class Gift : MonoBehaviour
    {
        public bool isOpen;
        public Image boxImage;
        void OnEnable()
        {
            isOpen = false;
        }
    }
