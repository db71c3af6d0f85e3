/*
 * Drives an Animator and calls a completion callback once the played state has finished. Play
 * saves the callback but arms it only after a short delay, through ImplementCallback. Once armed,
 * Update checks every frame for a normalized time past 1 with no transition under way on layer 0,
 * then calls the callback once and clears it. Until the delay runs out, any callback armed earlier
 * is the one still being checked.
 */
using com.zalrotor.airong.utils;
using System.Collections;
using UnityEngine;

namespace com.zalrotor.domain.ui.d2
{
    public class ZalrotorAnimator : ZalrotorComponent
    {
        public delegate void AnimationComplete();

        private AnimationComplete callback;
        /// <summary>
        /// Holds the callback given to the latest play call until ImplementCallback moves it into
        /// callback.
        /// </summary>
        private AnimationComplete callbackOnPlay;

        public Animator current;

        public string lastAnimaId { get; private set; }

        protected void Awake()
        {
            current = GetComponent<Animator>();
        }

        /// <summary>
        /// Passing no avatar clears any avatar the Animator already has.
        /// </summary>
        public void Initiate(RuntimeAnimatorController controller, Avatar avatar = null)
        {
            if(null == current)
                current = GetComponent<Animator>();
            
            if (null != current)
            {
                current.runtimeAnimatorController = controller;
                current.avatar = avatar;
            }
            else
            {
                Utils.log("animator name: " + gameObject.name);
                Utils.logError("ZalrotorAnimator is being added to a non animator object");
            }
        }

        /// <summary>
        /// Pasa a siguiente animacion con la opcion de finalizacion de esta con el delegate de callback
        /// </summary>
        /// <param name="anim">Identificador de animacion</param>
        /// <param name="callback">Punto de finalizacion de animacion</param> 
        public void Play(string anim, AnimationComplete callback = null, float timeToImplementCallback = 0.5f)
        {
            // Without an Animator, the call returns early and nothing is armed.
            if (current == null)
                return;

            lastAnimaId = anim;
            current.enabled = true;
            current.Play(anim);
            callbackOnPlay = callback;
            Invoke("ImplementCallback", timeToImplementCallback);
        }

        public void PlayDelayed(float delay, string anim, AnimationComplete callback = null, float timeToImplementCallback = 0.5f)
        {
            StartCoroutine(DelayedAnimation(delay, anim, callback, timeToImplementCallback));
        }

        private IEnumerator DelayedAnimation(float delay, string anim, AnimationComplete animationComplete, float timeToImplementCallback)
        {
            yield return new WaitForSeconds(delay);
            Play(anim, animationComplete, timeToImplementCallback);
        }

        /// <summary>
        /// Restarts the state at normalized time 0 on the default layer, even if it is already
        /// playing, and uses a shorter default delay.
        /// </summary>
        public void PlayFromBeginning(string anim, AnimationComplete callback = null, float timeToImplementCallback = 0.1f)
        {
            if (current == null)
                return;

            lastAnimaId = anim;
            current.enabled = true;
            current.Play(anim, -1, 0f);
            callbackOnPlay = callback;
            Invoke("ImplementCallback", timeToImplementCallback);
        }

        /// <summary>
        /// Cancels every pending ImplementCallback call, not only the latest one, and schedules a
        /// single new one.
        /// </summary>
        public void overrideCallbackDelay(float timeToImplementCallback = 0.1f)
        {
            CancelInvoke("ImplementCallback");
            Invoke("ImplementCallback", timeToImplementCallback);
        }

        /// <summary>
        /// Every pending invoke copies the most recent callbackOnPlay, so after two quick Play
        /// calls both arm the second callback.
        /// </summary>
        private void ImplementCallback()
        {
            this.callback = callbackOnPlay;
        }

        public void Stop()
        {
            current?.StopPlayback();
            if (current != null) current.enabled = false;
            CancelInvoke("ImplementCallback");
            callback = callbackOnPlay = null;
        }

        public string CurrentName()
        {
            return current.GetCurrentAnimatorStateInfo(0).IsName(lastAnimaId) ? lastAnimaId : null;
        }

        public void ResetAnimations() => current.Rebind();

        /// <summary>
        /// A normalized time above 1 means the current state has run past one full length.
        /// </summary>
        void Update()
        {
            if (this.callback != null)
            {
                if (current.GetCurrentAnimatorStateInfo(0).normalizedTime > 1 && !current.IsInTransition(0))
                {
                    callback();
                    callback = null;
                }
            }
        }
    }
}
