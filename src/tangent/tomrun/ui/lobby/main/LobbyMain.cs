/*
 * Makes a press anywhere on the start panel begin the game through the lobby manager, and lets the
 * 1 key open the highscore popup. Start reuses the panel's EventTrigger or adds one, then appends
 * a pointer-down entry whose callback casts the event data and starts the game.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.tomrun.ui.popup;

namespace tangent.tomrun.ui.lobby.main
{
    public class LobbyMain : MonoBehaviour
    {
        public UITestLayer i_objUITestLayer;
        public RectTransform i_rtfmPanelStart;

        private UnityEngine.EventSystems.EventTrigger eventTrigger;

        void Start ()
        {
            this.eventTrigger = i_rtfmPanelStart.gameObject.GetComponent<UnityEngine.EventSystems.EventTrigger>();

            if (null == this.eventTrigger)
            {
                this.eventTrigger = i_rtfmPanelStart.gameObject.AddComponent<UnityEngine.EventSystems.EventTrigger>(); 
            }

            // The entry fires on press, not release, so the game starts as soon as the panel is
            // touched.
            UnityEngine.EventSystems.EventTrigger.Entry entry = new UnityEngine.EventSystems.EventTrigger.Entry();
            entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerDown;
            entry.callback.AddListener((data) => { OnPointerDown((UnityEngine.EventSystems.PointerEventData)data); });
            this.eventTrigger.triggers.Add(entry);
        }

        public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
        {
            LobbyUIManager.Instance.OnClick_StartGame();
        }

        /// <summary>
        /// Opens the popup with a fixed score on each press of the number-row 1 key.
        /// </summary>
        void Update ()
        {
            if(Input.GetKeyDown(KeyCode.Alpha1))
            {
                PopupManager.Instance.i_objHighscore.Open(1234567890);
            }
	    }
    }
}
