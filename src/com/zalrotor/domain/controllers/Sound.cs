/*
 * Describes one music item for SoundController: clip, volume, looping, an optional crossfade and
 * what follows when it ends. When a sequence ends, its last sound's playSoundWhenFinish wins over
 * playLastSoundObjectWhenFinish, and pauseSequenceWhenFinish only applies to the latter.
 * SoundFadeProp sets the fade length, whether the new clip starts at the old clip's playhead
 * fraction, and whether an identical clip is faded anyway.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace com.zalrotor.domain.controllers {
    public class Sound {
        public AudioClip clip;
        public float volume;
        public bool isLoop;
        public bool playLastSoundObjectWhenFinish;
        public bool pauseSequenceWhenFinish;
        public SoundFadeProp? fadeProp;

        [CanBeNull]
        public Sound playSoundWhenFinish;

        /// <summary>
        /// The defaults give a full-volume, non-looping clip with no fade and nothing chained after
        /// it.
        /// </summary>
        public Sound( AudioClip clip, float volume = 1, bool isLoop = false, bool playLastSoundObjectWhenFinish = false, SoundFadeProp? fadeProp = null, bool pauseSequenceWhenFinish = false, Sound playSoundWhenFinish = null ) {
            this.clip = clip;
            this.isLoop = isLoop;
            this.playLastSoundObjectWhenFinish = playLastSoundObjectWhenFinish;
            this.pauseSequenceWhenFinish = pauseSequenceWhenFinish;
            this.volume = volume;
            this.fadeProp = fadeProp;
            this.playSoundWhenFinish = playSoundWhenFinish;
        }
    }

    public struct SoundFadeProp {
        public float fadeLength;
        public bool samePosition;
        public bool forceChangeSameMusic;

        public SoundFadeProp( float fadeLength, bool samePosition = false, bool forceChangeSameMusic = false ) {
            this.fadeLength = fadeLength;
            this.samePosition = samePosition;
            this.forceChangeSameMusic = forceChangeSameMusic;
        }
    }

}
