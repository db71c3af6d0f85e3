/*
 * Plays music, effects and voice clips through AudioSource components added to its own GameObject.
 * Music runs as a sequence: PlayMusic or PlayMusicSequence copies a SoundObject queue, and
 * PlaySoundObjectCoroutine dequeues each Sound, passes it to InternalPlayMusic and waits for
 * musicSource to stop. When the queue empties, it may chain to another sound or replay the
 * previous queue. Crossfades are a DOTween sequence on musicSource using the clip staged on
 * fadeSource. Each effect or voice gets its own AudioSource, listed until a coroutine destroys it.
 * Most public methods only log a warning before Initiate.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using JetBrains.Annotations;
using com.zalrotor.airong.utils;
using com.zalrotor.domain.ui.d2;
using com.zalrotor.airong.dp;
using com.zalrotor.airong.utils.services;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace com.zalrotor.domain.controllers {
    
    public class SoundController : ZalrotorComponent {

        /// <summary>
        /// Values of voice; 0 means voice is muted, which voiceMute derives.
        /// </summary>
        public const int MALE_VOICE = 1;
        public const int FEMALE_VOICE = 2;

        /// <summary>
        /// Set in Awake, so the last instance to wake is the one reached through ME.
        /// </summary>
        public static SoundController ME;

        public bool EfxMute {get; set;}
        public int voice {get; set;}
        public bool voiceMute => this.voice == 0;
        public bool musicMute {
            get; set;
        } 

        /// <summary>
        /// Live one-shot sources, kept so MuteFx, MuteVoice and StopAllFx reach clips still
        /// playing; AudioSourceRemover takes each one out when it finishes.
        /// </summary>
        protected List<AudioSource> efxSourceList;
        protected List<AudioSource> voiceSourceList;
        /// <summary>
        /// musicSource is the one that plays; fadeSource is never played here and only stages clip,
        /// loop and volume for FadeMusic.
        /// </summary>
        protected AudioSource musicSource;
        protected AudioSource fadeSource;
        protected bool initiated;
        /// <summary>
        /// True from the start of FadeMusic until its last callback; while set, any sound with
        /// fadeProp is ignored.
        /// </summary>
        protected bool musicFading;

        /// <summary>
        /// Handle to the running sequence coroutine, so a new request can stop it before starting
        /// another.
        /// </summary>
        protected Coroutine mCurrentSequenceCoroutine;
        
        /// <summary>
        /// The previous request's holder, saved when new music starts, so a last sound with
        /// playLastSoundObjectWhenFinish can replay it.
        /// </summary>
        protected SoundObject mLastSoundObject;

        /// <summary>
        /// Untouched copy of the current request; the coroutine consumes mCurrentSoundObjectPlaying
        /// instead, so this copy keeps the full list for when it becomes mLastSoundObject.
        /// </summary>
        protected SoundObject mCurrentSoundObjectHolder;

        protected SoundObject mCurrentSoundObjectPlaying;

        /// <summary>
        /// Keeps the sequence coroutine waiting even after musicSource has stopped.
        /// </summary>
        protected bool mMusicSequencePaused;

        protected const bool LOG = false;

        /// <summary>
        /// Current crossfade tween, killed before a new fade and on every active-scene change.
        /// </summary>
        protected Tween mSequence;

        /// <summary>
        /// musicSource is assigned in Initiate, so this reads null-safely only after it.
        /// </summary>
        public AudioClip CurrentPlayingMusic => this.musicSource.clip;
        /// <summary>
        /// Index picked by the latest RandomPlayFx call.
        /// </summary>
        public int lastRandFX;

        public virtual void Awake() {

            SoundController.ME = this;

            DontDestroyOnLoad(this.gameObject);

        }

        /// <summary>
        /// Stored "musicOn" or "fxOn" of 0 mutes; a missing key reads as 1, so sound starts on.
        /// "voiceOn" defaults to MALE_VOICE's value, and volume to 1. Each call adds two more
        /// AudioSources and another scene-change handler.
        /// </summary>
        public virtual void Initiate() {
            this.musicSource = gameObject.AddComponent<AudioSource>();
            this.fadeSource = gameObject.AddComponent<AudioSource>();
            this.efxSourceList = new List<AudioSource>();
            this.voiceSourceList = new List<AudioSource>();
            if ( ZalrotorLocalStorage.ME.GetInt("musicOn", 1) == 0 ) { this.musicMute = true; }
            if ( ZalrotorLocalStorage.ME.GetInt("fxOn", 1) == 0 ) { this.EfxMute = true; }
            this.voice = ZalrotorLocalStorage.ME.GetInt("voiceOn", 1);
            AudioListener.volume = ZalrotorLocalStorage.ME.GetFloat( "GameVolume", 1 );

            this.initiated = true;

            SceneManager.activeSceneChanged += delegate ( Scene arg0, Scene scene ) {

                this.mSequence?.Kill( );

            };
        }

        /// <summary>
        /// Writes the global AudioListener volume and stores the value the listener reports back
        /// under "GameVolume".
        /// </summary>
        public float CurrentVolume {
            get {
                return AudioListener.volume;
            }
            set {
                AudioListener.volume = value;
                ZalrotorLocalStorage.ME.SetFloat( "GameVolume", AudioListener.volume );
            }
        }

        /// <summary>
        /// Wraps one sound in a single-item queue so it takes the same path as a sequence. The old
        /// holder becomes mLastSoundObject. Stopping the old coroutine first leaves one consumer of
        /// the queue.
        /// </summary>
        public void PlayMusic( Sound sound ) {

            if ( this.initiated ) {
                var soundObject = new SoundObject();
                soundObject.Enqueue( sound );

                mLastSoundObject = mCurrentSoundObjectHolder;
                mCurrentSoundObjectHolder = new SoundObject( soundObject );
                mCurrentSoundObjectPlaying = new SoundObject( soundObject );

                StopSequence();
                mCurrentSequenceCoroutine = StartCoroutine( PlaySoundObjectCoroutine() );
            } else {
                Utils.logWarning("SoundController not initiated, it will NOT play");
            }

        }

        /// <summary>
        /// With fadeProp, it crossfades only when no fade is running, the clip is non-null, and it
        /// differs from the loaded clip or forceChangeSameMusic is set. If nothing is loaded yet,
        /// it falls through to direct play. Any other fadeProp case returns unchanged. Example:
        /// clip A playing and a fading sound with A and no force, so nothing happens and the
        /// coroutine keeps waiting on A. Without fadeProp the clip is set and Play restarts it,
        /// even if it is the same clip.
        /// </summary>
        protected void InternalPlayMusic( Sound sound ) {

            if( sound == null ) return;

            if ( sound.fadeProp != null ) {
                if ( !this.musicFading && sound.clip != null && ( this.musicSource.clip != sound.clip || sound.fadeProp.Value.forceChangeSameMusic ) ) {
                    if ( this.musicSource.clip != null ) {
                        this.fadeSource.clip = sound.clip;
                        this.fadeSource.loop = sound.isLoop;
                        this.fadeSource.volume = sound.volume;
                        this.fadeSource.mute = this.musicMute;
                        this.FadeMusic( sound.fadeProp.Value.fadeLength, sound.fadeProp.Value.samePosition );
                        return;
                    }
                } else {
                    return;
                }
            }

            this.musicSource.clip = sound.clip;
            this.musicSource.loop = sound.isLoop;
            this.musicSource.volume = sound.volume;
            this.musicSource.mute = this.musicMute;
            this.musicSource.Play();

        }

        /// <summary>
        /// Copies the caller's queue twice, so the caller's SoundObject is not emptied; the Sound
        /// objects inside are shared.
        /// </summary>
        public void PlayMusicSequence( SoundObject musicList ) {
            
            if ( this.initiated ) {
                mLastSoundObject = mCurrentSoundObjectHolder;
                mCurrentSoundObjectHolder = new SoundObject( musicList );
                mCurrentSoundObjectPlaying = new SoundObject( musicList );

                StopSequence();
                mCurrentSequenceCoroutine = StartCoroutine( PlaySoundObjectCoroutine() );
            } else {
                Utils.logWarning("SoundController not initiated, it will NOT play");
            }

        }

        /// <summary>
        /// Stopping musicSource ends its isPlaying wait, but the paused flag holds the coroutine.
        /// After ResumeMusicSequence it moves to the next queued sound instead of restarting the
        /// stopped one.
        /// </summary>
        public void PauseMusicSequence() {
            mMusicSequencePaused = true;
            musicSource.Stop();
        }

        public void ResumeMusicSequence() {
            mMusicSequencePaused = false;
        }

        /// <summary>
        /// Only stops the coroutine; musicSource keeps playing whatever is loaded.
        /// </summary>
        public void StopSequence() {
            if(mCurrentSequenceCoroutine != null) {
                StopCoroutine(mCurrentSequenceCoroutine);
            }
        }

        /// <summary>
        /// Ends the coroutine's wait so it dequeues the next sound; a looping clip keeps isPlaying
        /// true, so this is the way past it.
        /// </summary>
        public void PlayNextSongFromSequence() {
            musicSource.Stop();
        }

        /// <summary>
        /// After the queue empties, the last sound decides what follows. If it has
        /// playSoundWhenFinish, PlayMusic runs, and its StopSequence stops this coroutine.
        /// Otherwise, if there is a previous holder and the flag is set, that full queue replays,
        /// after an optional pause until ResumeMusicSequence. Example: X=[A,B] is playing, then
        /// PlayMusic(C) with the flag makes mLastSoundObject X; after C, A and B play again. An
        /// empty queue leaves sound null and chains nothing.
        /// </summary>
        protected IEnumerator PlaySoundObjectCoroutine() {

            Sound sound = null;
            while(mCurrentSoundObjectPlaying.Count > 0) {
                
                sound = mCurrentSoundObjectPlaying.Dequeue();

                InternalPlayMusic(sound);

                yield return new WaitWhile(() => musicSource.isPlaying || mMusicSequencePaused);

            }

            if( sound?.playSoundWhenFinish != null ) {
                PlayMusic( sound.playSoundWhenFinish );
            } else if ( mLastSoundObject != null && sound != null && sound.playLastSoundObjectWhenFinish ) {

                mCurrentSoundObjectPlaying = new SoundObject( mLastSoundObject );

                if( sound.pauseSequenceWhenFinish ) {
                    PauseMusicSequence();
                    yield return new WaitWhile(() => mMusicSequencePaused);
                }

                mCurrentSequenceCoroutine = StartCoroutine( PlaySoundObjectCoroutine() );

                mLastSoundObject = null;

            }

        }

        /// <summary>
        /// Tweens musicSource volume with DOFade over fadeLength seconds; without a loaded clip it
        /// does nothing.
        /// </summary>
        public void ChangeMusicVolume( float volume, float fadeLength = 0.5f ) {
            if ( this.initiated ) {

                if( null != this.musicSource.clip ) this.musicSource.DOFade( volume, fadeLength );

            } else {
                Utils.logWarning("SoundController not initiated, it will NOT play");
            }
        }

        public void StopMusic() {
            if ( this.initiated ) {

                if ( null != this.musicSource.clip ) this.musicSource.Stop();

            } else {
                Utils.logWarning("SoundController not initiated, it will NOT work");
            }
        }

        /// <summary>
        /// A positive pauseTime schedules ResumeMusic with that delay, so the pause ends by itself.
        /// </summary>
        public void PauseMusic( float pauseTime = 0 ) {
            if ( this.initiated ) {

                if ( null != this.musicSource.clip ) {
                    this.musicSource.Pause();
                    if ( pauseTime > 0 ) this.ResumeMusic( pauseTime );
                }

            } else {
                Utils.logWarning("SoundController not initiated, it will NOT work");
            }
        }

        public void ResumeMusic( float delay = 0 ) {
            if ( this.initiated ) {
                if ( null != this.musicSource.clip ) this.StartCoroutine( this.DoResumeMusic( delay ) );
            } else {
                Utils.logWarning("SoundController not initiated, it will NOT play");
            }
        }

        /// <summary>
        /// After the delay, it unpauses at volume 0 and fades back to the stored volume over
        /// ChangeMusicVolume's default 0.5 seconds.
        /// </summary>
        protected IEnumerator DoResumeMusic( float delay ) {
            yield return new WaitForSeconds( delay );

            var vol = this.musicSource.volume;
            this.musicSource.volume = 0;
            this.musicSource.UnPause();

            ChangeMusicVolume( vol );
        }

        /// <summary>
        /// Uses RandomUtils.generate with the array length as an index, keeping it in lastRandFX.
        /// </summary>
        public void RandomPlayFx( [NotNull] AudioClip []efxNames, float volume = 1, float delay = 0 ) {
            if ( this.initiated ) {
                this.lastRandFX = RandomUtils.generate( efxNames.Length );
                this.PlayFx( efxNames[this.lastRandFX], volume, delay );
            } else {
                Utils.logWarning("SoundController not initiated, it will NOT play");
            }
        }

        /// <summary>
        /// A fresh AudioSource per call lets effects overlap. It takes EfxMute at creation, and
        /// while listed, later MuteFx calls reach it.
        /// </summary>
        public void PlayFx( [NotNull] AudioClip clip, float volume = 1, float delay = 0 ) {
            if ( this.initiated ) {
                if ( clip == null ) {
                    Utils.logWarning("sound is null");
                    return;
                }

                AudioSource src = gameObject.AddComponent<AudioSource>();
                src.clip = clip;
                src.volume = volume;
                src.PlayDelayed( delay );
                src.mute = this.EfxMute;
                this.efxSourceList.Add( src );

            StartCoroutine( AudioSourceRemover( src, this.efxSourceList, delay ) );
            } else {
                Utils.logWarning("SoundController not initiated, it will NOT play");
            }
        }

        /// <summary>
        /// Same as PlayFx, but it mutes by voiceMute and lists the source in voiceSourceList.
        /// </summary>
        public void PlayVoice( [NotNull]AudioClip clip, float volume = 1, float delay = 0 ) {
            if ( this.initiated ) {
                if ( clip == null ) {
                    Utils.logWarning("sound is null");
                    return;
                }

                AudioSource src = gameObject.AddComponent<AudioSource>();
                src.clip = clip;
                src.volume = volume;
                src.PlayDelayed( delay );
                src.mute = this.voiceMute;
                this.voiceSourceList.Add( src );

            StartCoroutine( AudioSourceRemover( src, this.voiceSourceList, delay ) );
            } else {
                Utils.logWarning("SoundController not initiated, it will NOT play");
            }
        }

        public void MuteAll( bool mute ) {
            if ( this.initiated ) {
                this.MuteMusic( mute );
                this.MuteFx( mute );
                this.MuteVoice( mute );

            } else {
                Utils.logWarning("SoundController not initiated");
            }
        }

        /// <summary>
        /// Silences by volume instead of stopping, so sources stay listed until their clips end and
        /// AudioSourceRemover destroys them.
        /// </summary>
        public void StopAllFx() {
            foreach ( AudioSource src in this.efxSourceList ) {
                src.volume = 0;
            }
            foreach ( AudioSource src in this.voiceSourceList ) {
                src.volume = 0;
            }
        }

        public void MuteFx( bool mute ) {
            if ( this.initiated ) {
                this.EfxMute = mute;
                foreach ( AudioSource src in this.efxSourceList ) {
                    src.mute = this.EfxMute;
                }
            } else {
                Utils.logWarning("SoundController not initiated");
            }
        }

        /// <summary>
        /// Unmuting restores the stored "voiceOn" value, floored at MALE_VOICE. Stored 2 gives 2,
        /// and stored 0 gives 1. Nothing is written back to storage.
        /// </summary>
        public void MuteVoice( bool mute ) {
            Utils.log("Mute Voice  : "+ this.initiated + " | " + mute);
            if ( this.initiated ) {
                this.voice = mute ? 0 : Mathf.Max( MALE_VOICE, ZalrotorLocalStorage.ME.GetInt("voiceOn", MALE_VOICE) );
                foreach ( AudioSource src in this.voiceSourceList ) {
                    src.mute = this.voiceMute;
                }
            } else {
                Utils.logWarning("SoundController not initiated");
            }
        }

        /// <summary>
        /// Only musicSource is updated; fadeSource keeps the mute it got when a fade was staged.
        /// </summary>
        public void MuteMusic( bool mute ) {
            if ( this.initiated ) {
                
                this.musicMute = mute;
                this.musicSource.mute = this.musicMute;
            } else {
                Utils.logWarning("SoundController not initiated");
            }
        }

        /// <summary>
        /// Empty hooks for subclasses.
        /// </summary>
        public virtual void StartTrack() { }

        public virtual void StopTrack() { }

        /// <summary>
        /// The first half fades musicSource to 0. A callback then swaps in fadeSource's clip and
        /// loop and seeks to the old playhead fraction when samePosition is set. The second half
        /// fades up to fadeSource's volume. Example: fadeLength 2, with the old 120 s clip at 30 s,
        /// gives fraction 0.25, so an 80 s new clip starts at 20 s; each half is 1 s. Clamp01 keeps
        /// the fraction within 0..1.
        /// </summary>
        protected void FadeMusic( float fadeLength, bool samePosition ) {
            this.musicFading = true;
            var musicVol = this.fadeSource.volume;
            this.mSequence?.Kill( );
            this.mSequence = DOTween.Sequence()
            .Append( this.musicSource.DOFade( 0, fadeLength / 2 ) )
            .AppendCallback( () => {
                var playHeadPercentage = Mathf.Clamp01( samePosition ? this.musicSource.time / this.musicSource.clip.length : 0 );
                this.musicSource.Stop();

                this.musicSource.clip = this.fadeSource.clip;
                this.musicSource.loop = this.fadeSource.loop;
                this.musicSource.volume = 0;
                this.fadeSource.clip = null;

                Utils.assert( this.musicSource.clip );
                this.musicSource.time = playHeadPercentage * this.musicSource.clip.length;
                this.musicSource.Play();
            } )
            .Append( this.musicSource.DOFade( musicVol, fadeLength / 2 ) )
            .AppendCallback( () => this.musicFading = false );
        }

        /// <summary>
        /// Waits out the play delay, then until the clip stops, then drops the source from its list
        /// and destroys the component.
        /// </summary>
        protected IEnumerator AudioSourceRemover( AudioSource src, List<AudioSource> list, float delay ) {
            yield return new WaitForSeconds( delay );
            yield return new WaitWhile( () => src.isPlaying );

            list.Remove( src );
            Destroy( src );
        }
    }

}
