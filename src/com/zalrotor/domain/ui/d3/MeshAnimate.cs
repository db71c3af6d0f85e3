/*
 * Plays a flipbook animation by swapping the renderer material's main texture on a timer. AddMovie
 * must run first, because Play and Stop read the texture list and the material. Play runs either
 * the whole list in order or a list of chosen frame indices, using repeating Invoke calls at 1/fps
 * seconds. A chosen sequence can be followed by a second sequence that then repeats. In ioio mode,
 * the sequence plays back in reverse after a one-second pause. loop set to -1 repeats forever, a
 * positive value counts extra passes, and 0 stops at the end of the current pass.
 */
using com.zalrotor.domain.asset;

using System.Collections.Generic;
using UnityEngine;

using System;


namespace com.zalrotor.domain.ui.d3
{
    public class MeshAnimate : MonoBehaviour
    {
        public Material currentMaterial;
        private List<Texture2D> textureList;

        public float fps;

        public Action callBack;

        private int currentFrame;

        /// <summary>
        /// totalFrame holds the last frame index, not the frame count.
        /// </summary>
        private int totalFrame;

        /// <summary>
        /// The number of seconds between frame changes.
        /// </summary>
        private float repeat;

        public int loop = -1;

        private int[] specificFrames = null;
        private int[] specificFramesToLoop = null;
        private bool ioio;

        void Awake()
        {

        }

        public void AddMovie(AssetController assetController, string textures, float fps = 24f)
        {
            this.textureList = new List<Texture2D>();

            this.currentMaterial = GetComponent<Renderer>().material;

            this.textureList = assetController.GetTextures(textures);

            // For example, 10 textures give a totalFrame of 9.
            this.totalFrame = this.textureList.Count - 1;
            this.fps = fps;
        }

        /// <summary>
        /// Cancels every scheduled method, including a reverse pass that has not started yet.
        /// </summary>
        public void Pause()
        {
            CancelInvoke("UpdateLinearTexture");
            CancelInvoke("UpdateSpecificTexture");
            CancelInvoke("UpdateSpecificTextureReverse");
            CancelInvoke("ExecuteReverseAnimation");
        }

        /// <summary>
        /// PLAY VIDEO
        /// </summary>
        /// <param name="specificFrames">Frames For IOIO</param>
        /// <param name="ioio">Ioio</param>
        /// <param name="fpsChanged">FPS CHANGED</param>
        public void Play(int[] specificFrames = null, bool ioio = false, float fpsChanged = 24, int[] specificFramesToLoop = null)
        {
            Stop();
            this.specificFrames = specificFrames;
            this.specificFramesToLoop = specificFramesToLoop;
            this.ioio = ioio;
            this.currentFrame = 0;


            // A value of exactly 24, which is the default, counts as not given and uses the fps
            // stored by AddMovie. For example, AddMovie at 12 followed by Play() gives about 0.083
            // s, while Play(fpsChanged: 30) gives about 0.033 s.
            if (Math.Abs(fpsChanged - 24f) > 0.01f)
                this.repeat = 1.0f / fpsChanged;
            else
                this.repeat = 1.0f / this.fps;

            if (specificFrames == null)
            {
                this.totalFrame = this.textureList.Count - 1;
                // The first change comes after one interval, because Stop has already shown frame
                // 0.
                InvokeRepeating("UpdateLinearTexture", repeat, repeat);
            }
            else
            {
                this.totalFrame = specificFrames.Length - 1;
                InvokeRepeating("UpdateSpecificTexture", repeat, repeat);
            }

        }

        public void Stop()
        {
            currentFrame = 0;
            this.currentMaterial.mainTexture = this.textureList[currentFrame];

            Pause();
        }

        /// <summary>
        /// The callback fires each time the last frame is shown. With 10 frames and loop 1, the
        /// first pass lowers loop to 0, the second pass pauses, and the callback runs twice.
        /// </summary>
        private void UpdateLinearTexture()
        {
            this.currentMaterial.mainTexture = this.textureList[currentFrame];

            if (this.currentFrame == this.totalFrame)
                callBack?.Invoke();

            if (this.currentFrame < this.totalFrame)
                currentFrame++;
            else
            {
                currentFrame = 0;
                if (loop > 0)
                    loop = loop - 1;
                else if (loop == 0)
                    Pause();
            }
        }

        private void UpdateSpecificTexture()
        {
            // The values in specificFrames are indices into the texture list.
            this.currentMaterial.mainTexture = this.textureList[specificFrames[currentFrame]];

            if (this.currentFrame == this.totalFrame)
            {
                // With loop at -1, reaching the end switches to the loop sequence without calling
                // the callback. The method returns before the increment, so the next tick shows
                // element 0 of the new sequence, which then repeats forever.
                if(specificFramesToLoop != null && loop == -1)
                {
                    specificFrames = specificFramesToLoop;
                    specificFramesToLoop = null;
                    this.currentFrame = 0;
                    totalFrame = specificFrames.Length - 1;
                    return;
                }

                callBack?.Invoke();
            }

            if (this.currentFrame < this.totalFrame)
                currentFrame++;
            else
            {
                // currentFrame stays at the last index, so the reverse pass starts one second
                // later by showing that frame again and then counts down.
                if (this.ioio && loop == 0)
                {
                    CancelInvoke("UpdateSpecificTexture");
                    Invoke("ExecuteReverseAnimation", 1.0f);
                }
                else
                {
                    currentFrame = 0;
                    if (loop > 0)
                        loop = loop - 1;
                    else if (loop == 0)
                        Pause();
                }

            }
        }

        void ExecuteReverseAnimation()
        {
            CancelInvoke("UpdateSpecificTextureReverse");
            InvokeRepeating("UpdateSpecificTextureReverse", repeat, repeat);
        }

        /// <summary>
        /// Shows the frame, then steps back one. After showing element 0, playback pauses.
        /// </summary>
        private void UpdateSpecificTextureReverse()
        {
            currentMaterial.mainTexture = textureList[specificFrames[currentFrame]];

            if (currentFrame > 0)
                currentFrame--;
            else
            {
                currentFrame = 0;
                Pause();
            }
        }
    }
}
