/*
 * Shows a translated speech line and slides the character image in each time the window opens;
 * closing the window raises OnDialogueEnd. ShowDialogue sets the text and calls Show, whose OnShow
 * records the start and target x and then starts CharacterSlideIn.
 */
using System;
using System.Collections;
using GalaxyMerge.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalaxyMerge.View.UI
{
    public class DialogueWindow : Window
    {
        public Action OnDialogueEnd;
        
        #region SerializeFields
        [SerializeField]
        private TMP_Text _speechBubble = default;
        [SerializeField]
        private Image _character = default;
        #endregion

        #region Private
        /// <summary>
        /// The x the character returns to, read from its position when the window is shown. The
        /// slide starts at _targetX, which is 1.2 times the viewport width from Cam.
        /// </summary>
        private float _startX = default;
        private float _targetX = default;
        private Vector3 _charPos = default;
        #endregion

        #region Protected

        protected override Type GetWindowType()
        {
            return typeof(DialogueWindow);
        }

        protected override void Init()
        {
            base.Init();
            _charPos = Vector3.zero;
        }

        protected override void OnShow()
        {
            base.OnShow();
            Rect.position = _originalPos;
            _startX = _character.transform.position.x;
            _targetX = Cam.GetViewportSize().x * 1.2f;
            SwiftRoutine.Start(CharacterSlideIn());
        }

        #endregion

        #region Logic
        /// <summary>
        /// Waits one fade time, then eases x from _targetX back to _startX with _hideCurve over
        /// another fade time, taking y and z from the window rect plus _charPos. At the end both
        /// the character and this window are snapped to local zero.
        /// </summary>
        private IEnumerator CharacterSlideIn()
        {
            yield return new WaitForSeconds(_fadeTime);
            var tempPos = _character.transform.position;
            tempPos.x = _targetX;
            _character.transform.position = Rect.position + _charPos;

            float time = 0;
            while (time < _fadeTime)
            {
                tempPos = Rect.position + _charPos;
                float t = _hideCurve.Evaluate(time / _fadeTime);
                tempPos.x = Mathf.Lerp(_targetX, _startX, t);
                _character.transform.position = tempPos;
                time += Time.deltaTime;
                yield return null;
            }
            _character.transform.localPosition = Vector3.zero;
            this.transform.localPosition = Vector3.zero;
            yield return null;
        }

        public void ShowDialogue(string dialogueKey)
        {
            _speechBubble.text = Local.Translate(dialogueKey);
            Show();
        }
        #endregion

        #region Protected
        protected override void OnHide()
        {
            base.OnHide();
            OnDialogueEnd?.Invoke();
        }
        #endregion
    }
}
