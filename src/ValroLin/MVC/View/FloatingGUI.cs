using System;
using UnityEngine;
using ValroLin.Input;

namespace ValroLin.MVC.View
{
    /// <summary>
    /// The Back, Home and Recenter buttons with a menu button. While media is on view (the timer is
    /// active) the group fades out after idleTime seconds in which none of its buttons is looked at,
    /// and shows again while one is.
    /// </summary>
    public class FloatingGUI : MonoBehaviour
    {
        [SerializeField]
        private GameObject backButton;

        [SerializeField]
        private GameObject homeButton;

        [SerializeField]
        private GameObject recenterButton;

        [SerializeField]
        private GazeButton menuButton;

        [SerializeField]
        private float idleTime = 5f;

        public event Action OnMenuButtonSelected;

        private CanvasGroup canvasGroup;
        private bool isTimerActive;
        private float idle;

        void Awake()
        {
            canvasGroup = GetComponent<CanvasGroup>();
            menuButton.ClickHandler = b =>
            {
                if (OnMenuButtonSelected != null)
                {
                    OnMenuButtonSelected();
                }
            };
        }

        void Update()
        {
            if (!isTimerActive)
            {
                return;
            }
            idle += Time.deltaTime;
            foreach (GazeButton button in GetComponentsInChildren<GazeButton>())
            {
                if (button.IsFocused)
                {
                    idle = 0;
                }
            }
            canvasGroup.alpha = idle < idleTime ? 1 : 0;
        }

        public void SetButtonsVisible(bool back, bool home, bool recenter)
        {
            backButton.SetActive(back);
            homeButton.SetActive(home);
            recenterButton.SetActive(recenter);
        }

        public void ActivateTimer()
        {
            gameObject.SetActive(true);
            isTimerActive = true;
            idle = 0;
        }

        public void DeactivateTimer()
        {
            gameObject.SetActive(true);
            isTimerActive = false;
            canvasGroup.alpha = 1;
        }
    }
}
