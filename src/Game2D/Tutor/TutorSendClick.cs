/*
 * Reports taps on this object to the scene's TutorialController with the chosen ClickType. Buttons
 * report through onClick, and other objects report on pointer-down.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game2D.Tutor
{
    public class TutorSendClick : MonoBehaviour, IPointerDownHandler
    {
        public ClickType type;

        private void Awake()
        {
            Button btn = GetComponent<Button>();

            if (btn != null)
            {
                // Replacing onClick drops any listeners set in the inspector, so the button does
                // nothing but the tutorial report.
                btn.onClick = new Button.ButtonClickedEvent();
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(() => { BtnClick(); });
            }
        }
        public void OnPointerDown(PointerEventData eventData)
        {
            // A button reports through its click only, so a tap is reported once.
            if (GetComponent<Button>() == null) Click(type);
        }
        public void BtnClick()
        {
            Click(type);
        }

        void Click(ClickType type)
        {
            FindObjectOfType<TutorialController>().ClickAnyItem(type, gameObject);
        }
    }
}
