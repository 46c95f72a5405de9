/*
 * Holds serialized references to six buttons and two sprites, and lets other code assign each
 * button's click action through a write-only property. Each setter replaces the button's
 * ClickHandler and does not add to it. Awake, Start and Update are empty, so the behaviour does no
 * work of its own.
 */
using UnityEngine;
using ValroLin.Input;

namespace ValroLin.Input
{
    public class Input : MonoBehaviour
    {
        [SerializeField, Header("Buttons")]
        protected Button homeButton;

        [SerializeField]
        protected Button backButton;

        [SerializeField]
        protected Button hideButton;

        [SerializeField]
        protected Button nextStopButton;

        [SerializeField]
        protected Button previousStopButton;

        [SerializeField]
        protected Button supplementalMediaButton;

        [SerializeField, Header("Sprites")]
        protected Sprite photoSprite;

        [SerializeField]
        protected Sprite panoramaSprite;

        /// <summary>
        /// Setting any of these actions needs the matching serialized button assigned, or the
        /// assignment throws a NullReferenceException.
        /// </summary>
        public System.Action HomeAction { set { homeButton.ClickHandler = value; } }

        public System.Action BackAction { set { backButton.ClickHandler = value; } }

        public System.Action HideAction { set { hideButton.ClickHandler = value; } }

        public System.Action NextStopAction { set { nextStopButton.ClickHandler = value; } }

        public System.Action PreviousStopAction { set { previousStopButton.ClickHandler = value; } }

        public System.Action SupplementalMediaAction { set { supplementalMediaButton.ClickHandler = value; } }

        protected void Awake()
        {
        }

        protected void Start()
        {
        }

        protected void Update()
        {
        }
    }

}
