/*
 * Animates a "Connecting..." text one character at a time, and on failure shows an error message
 * and a close button. Awake wires the children and starts the animation, which keeps itself going
 * by rescheduling through Invoke. Connecting restarts it, while ConnectionFail and Close stop it.
 * CancelInvoke finds it by the method name string, so renaming ConnectAnim silently breaks every
 * stop.
 */
using com.zalrotor.airong.utils.view;
using com.zalrotor.domain.ui.d2;
using com.main.controllers;
using com.main.dto;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace com.main.components
{
    public class ConnectPopup : ThunderComponent
    {
        private ZalrotorButton mButtonClose;
        private ZalrotorText mTextConnect;

        /// <summary>
        /// Thirteen characters, which is why ConnectAnim wraps animIndex after 13.
        /// </summary>
        private string mStringConnect = "Connecting...";
        private int animIndex = 1;
        private RectTransform mAnimConnecting;
        private RectTransform mAnimFail;

        protected void Awake()
        {
            mTextConnect = TransformChildAddComponent<ZalrotorText>(this, "Holder/Layout/Text");
            mButtonClose = TransformChildAddComponent<ZalrotorButton>(this, "Holder/Layout/ButtonClose");
            mButtonClose.AddClickEvent(Close, ZalrotorButton.FeedbackEventTypes.SCALE_XY);
            mButtonClose.Enable(true);
            mButtonClose.gameObject.SetActive(false);

            // Needs only mTextConnect, assigned above, so it can run before the animation
            // transforms are found.
            ConnectAnim();

            mAnimConnecting = TransformChildGetComponent<RectTransform>(this, "Holder/AnimConnecting");
            mAnimConnecting.gameObject.SetActive(false);
            mAnimFail = TransformChildGetComponent<RectTransform>(this, "Holder/AnimFailConnecting");
            mAnimFail.gameObject.SetActive(false);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            CancelInvoke("ConnectAnim");
        }

        public void Close()
        {
            CancelInvoke("ConnectAnim");

            gameObject.SetActive(false);
        }

        public void Connecting()
        {
            mAnimConnecting.gameObject.SetActive(true);
            mAnimFail.gameObject.SetActive(false);

            gameObject.SetActive(true);
            mButtonClose.gameObject.SetActive(false);
            // Each ConnectAnim call schedules the next one. Without this cancel, a second chain
            // would run alongside the first and the text would advance twice as fast.
            CancelInvoke("ConnectAnim");
            ConnectAnim();
            mTextConnect.color = ColorUtils.ColorHEX(0x2C1780);
        }

        public void ConnectionFail()
        {
            mAnimConnecting.gameObject.SetActive(false);
            mAnimFail.gameObject.SetActive(true);

            gameObject.SetActive(true);
            mButtonClose.gameObject.SetActive(true);
            mTextConnect.color = ColorUtils.ColorHEX(0x801717);

            // Keeps a pending tick from overwriting the failure text set below.
            CancelInvoke("ConnectAnim");
            mTextConnect.text = "Unable to connect. Please check your connection and try again";
        }

        private void ConnectAnim()
        {
            // With animIndex 3 this shows "Con" and with 13 the full text. The next tick wraps to
            // 1 ("C"), so a cycle takes 13 ticks of 0.2 s, which is 2.6 s.
            mTextConnect.text = mStringConnect.Substring(0, animIndex);
            animIndex++;
            if (animIndex > 13)
                animIndex = 1;
            Invoke("ConnectAnim", 0.2f);
        }
    }
}
