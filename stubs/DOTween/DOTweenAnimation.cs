// Stand-in for DOTween's DOTweenAnimation component: a tween of its own duration that the scene sets up.
// DOPlay plays it on (from the start once it has ended), DORestart plays it from the start, DORewind sends it
// back to the start; one set to autoPlay plays from its Start. onUpdate, onComplete and onRewind are the events the
// scene binds.
using UnityEngine;
using UnityEngine.Events;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public float duration = 1;
        public bool autoPlay;
        public UnityEvent onUpdate = new UnityEvent();
        public UnityEvent onComplete = new UnityEvent();
        public UnityEvent onRewind = new UnityEvent();

        float elapsed;
        bool playing;

        public void DOPlay()
        {
            if (elapsed >= duration) elapsed = 0;
            playing = true;
        }

        public void DORestart(bool fromHere = false)
        {
            elapsed = 0;
            playing = true;
        }

        public void DORewind()
        {
            elapsed = 0;
            playing = false;
            onRewind.Invoke();
        }

        void Start()
        {
            if (autoPlay) DOPlay();
        }

        void Update()
        {
            if (!playing) return;
            elapsed += Time.deltaTime;
            onUpdate.Invoke();
            if (elapsed < duration) return;
            playing = false;
            onComplete.Invoke();
        }
    }
}
