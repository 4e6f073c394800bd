/*
 * Turns clicks on the serialized button into a stream of the current picture name, ignoring any
 * click that comes within two seconds after one that got through.
 */
using AC;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class DocResearchSendPictureInfo : MonoBehaviour
    {
        [SerializeField] 
        private Button _button;

        private Subject<string> _subject = new Subject<string>();
        
        public string _pictureName { get; set; }
        public bool _Subscribe { get; set; } = false;
        public IObservable<string> Observable => _subject;

        private void Start()
        {
            _button.OnClickAsObservable()
                .ThrottleFirst(TimeSpan.FromMilliseconds(2000))
                .Subscribe(_ =>
                {
                    // Reads _pictureName at click time, so a name set after Start is still sent.
                    _subject.OnNext(_pictureName);
                }).AddTo(_button);
        }
    }
