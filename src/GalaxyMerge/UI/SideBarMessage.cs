/*
 * Shows one side-bar text for a limited time. ShowMessage sets the text and size, shows it and
 * records when it should end. Update hides it once game time reaches that point.
 */
using GalaxyMerge.Utils;
using TMPro;
using UnityEngine;

namespace GalaxyMerge.UI
{
    public class SideBarMessage : SingletonBehaviour<SideBarMessage>
    {
        [SerializeField] private TMP_Text _text;

        private float _hideTime;

        protected override void Awake()
        {
            base.Awake();
            _text.gameObject.SetActive(false);
        }

        public void ShowMessage(string message, float duration, float fontSize)
        {
            _text.text = message;
            _text.fontSize = fontSize;
            _text.gameObject.SetActive(true);
            // A later call overwrites this end time. For example, a duration of 3 at Time.time 10
            // hides the text at 13, however long the earlier message had left.
            _hideTime = Time.time + duration;
            Debug.Log("Side message: " + message);
        }

        public void HideMessage()
        {
            _text.gameObject.SetActive(false);
        }

        private void Update()
        {
            if (_text.gameObject.activeSelf && Time.time >= _hideTime)
            {
                HideMessage();
            }
        }
    }
}
