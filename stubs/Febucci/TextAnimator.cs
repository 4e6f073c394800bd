// Stand-in for Febucci Text Animator (Febucci.UI): a typewriter that reveals a TMP text one character per wait in the engine loop and raises its events (the count shown is kept here; the TMP layout is left whole).
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace Febucci.UI
{
    public class TextAnimator : MonoBehaviour
    {
        public bool triggerAnimPlayerOnChange;
        TMP_Text m_tmp;
        public TMP_Text tmproText { get { if (!m_tmp) m_tmp = GetComponent<TMP_Text>(); return m_tmp; } }
        public TMP_CharacterInfo latestCharacterShown { get; private set; }
        int m_visible = int.MaxValue;
        public int maxVisibleCharacters
        {
            get => m_visible;
            set
            {
                var info = tmproText.textInfo;
                m_visible = value;
                if (value > 0 && info.characterCount > 0) latestCharacterShown = info.characterInfo[Math.Min(value, info.characterCount) - 1];
            }
        }
        public bool allLettersShown => m_visible >= tmproText.textInfo.characterCount;
        public void SetText(string text, bool hideText) { tmproText.text = text; maxVisibleCharacters = hideText ? 0 : int.MaxValue; }
        public void ShowAllCharacters() => maxVisibleCharacters = int.MaxValue;
    }

    public class TextAnimatorPlayer : Core.TAnimPlayerBase { }
}

namespace Febucci.UI.Core
{
    [Serializable] public class CharacterEvent : UnityEvent<char> { }
    [Serializable] public class TextShowedEvent : UnityEvent<bool> { }

    public abstract class TAnimPlayerBase : MonoBehaviour
    {
        public bool useTypeWriter = true;
        public float waitForNormalChars = 0.03f;
        public UnityEvent onTypewriterStart = new UnityEvent();
        public CharacterEvent onCharacterVisible = new CharacterEvent();
        public TextShowedEvent onTextShowed = new TextShowedEvent(); // this game's copy passes true when the typewriter was skipped
        public bool isShowingText { get; private set; }
        TextAnimator m_anim;
        Coroutine m_routine;
        string m_shown;

        public TextAnimator textAnimator { get { if (!m_anim) m_anim = GetComponent<TextAnimator>(); if (!m_anim) m_anim = gameObject.AddComponent<TextAnimator>(); return m_anim; } }

        public void ShowText(string text)
        {
            textAnimator.SetText(text ?? "", true);
            Begin();
        }

        void Begin()
        {
            StopShowingText();
            m_shown = textAnimator.tmproText.text;
            textAnimator.maxVisibleCharacters = 0;
            if (useTypeWriter && isActiveAndEnabled) StartShowingText();
            else { textAnimator.ShowAllCharacters(); onTextShowed.Invoke(false); }
        }

        public void StartShowingText()
        {
            if (m_routine == null && !textAnimator.allLettersShown) m_routine = StartCoroutine(Typewriter());
        }

        public void StopShowingText()
        {
            if (m_routine != null) StopCoroutine(m_routine);
            m_routine = null; isShowingText = false;
        }

        public void SkipTypewriter()
        {
            if (!isShowingText) return;
            StopShowingText();
            textAnimator.ShowAllCharacters();
            onTextShowed.Invoke(true);
        }

        /// <summary>
        /// The wait is rebuilt from a fixed 0.03 base, so speed 2 gives 0.015 s and replaces any
        /// inspector value, and zero or negative speeds are ignored; Text Animator keeps a separate
        /// speed multiplier instead.
        /// </summary>
        public void SetTypewriterSpeed(float speed) { if (speed > 0) waitForNormalChars = 0.03f / speed; }

        IEnumerator Typewriter()
        {
            isShowingText = true;
            var ta = textAnimator;
            if (ta.maxVisibleCharacters == 0) onTypewriterStart.Invoke();
            var info = ta.tmproText.textInfo;
            for (int i = Math.Max(0, ta.maxVisibleCharacters); i < info.characterCount; i++)
            {
                ta.maxVisibleCharacters = i + 1;
                char c = info.characterInfo[i].character;
                onCharacterVisible.Invoke(c);
                // Whitespace shows with no wait and every other character waits the same time;
                // Text Animator's longer waits after punctuation are absent here.
                if (char.IsWhiteSpace(c)) continue;
                if (waitForNormalChars > 0) yield return new WaitForSeconds(waitForNormalChars); else yield return null;
            }
            ta.ShowAllCharacters();
            m_routine = null; isShowingText = false;
            onTextShowed.Invoke(false);
        }

        protected virtual void Update()
        {
            var ta = textAnimator;
            if (ta.triggerAnimPlayerOnChange && ta.tmproText && ta.tmproText.text != m_shown) Begin();
        }
    }
}
