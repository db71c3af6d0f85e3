/*
 * Classifies the device by aspect ratio and picks a screen-size variant from Ms for sprites and
 * canvas sizing. Subclasses supply the scale, match and pixels-per-unit values that SetCanvasProps
 * copies to a CanvasScaler. SetWhichM picks the matching variant whose width is closest to
 * screen.x. On the CANVAS platform, DeviceScreen forces a fixed window size and turns on a
 * per-frame check in Update that reapplies it when the window drifts, notifying CanvasSizeChange
 * listeners.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using com.zalrotor.airong.dp;
using com.zalrotor.domain.domain.i18n;
using com.zalrotor.airong.utils;
using com.zalrotor.domain.profiles;
using com.zalrotor.domain.domain.main;
using com.zalrotor.domain.ui.d2;

namespace com.zalrotor.domain.controllers {
    public abstract class VariantController : ZalrotorComponent {

        public static VariantController ME;

        public Vector2 screen                   { get; protected set; }
        public bool DeviceIsLongRatio           { get; protected set; }
        public bool DeviceIsTablet              { get; protected set; }
        public bool DeviceIsMobile              { get; protected set; }

        protected static readonly float LONG_RATIO = 1.6f;
        protected static readonly float TABLET_SIZE = 7.8f;

        /// <summary>
        /// SetWhichM matches names by substring, so "M1" selects among M1, M12x and M13x, and the
        /// empty-named first entry never matches a non-empty key.
        /// </summary>
        protected readonly Variant[] Ms = {
            new Variant{ vName="",      spriteName="canvas", size=new Vector2(768 , 1024)},
            new Variant{ vName="M1",    spriteName="m1x1"  , size=new Vector2(768 , 1024)},
            new Variant{ vName="M12x",  spriteName="m1x2"  , size=new Vector2(1536, 2048)},
            new Variant{ vName="M13x",  spriteName="m1x3"  , size=new Vector2(2048, 2732)},
            new Variant{ vName="M22x",  spriteName="m2x2"  , size=new Vector2(640 , 960)},
            new Variant{ vName="M3",    spriteName="m3x1"  , size=new Vector2(640 , 1136)},
            new Variant{ vName="M32x",  spriteName="m3x2"  , size=new Vector2(750 , 1334)},
            new Variant{ vName="M33x",  spriteName="m3x3"  , size=new Vector2(1242, 2208)},
         };

        protected Variant currentVariant;
        protected float deviceInches;
        protected float screenDPI;

        public delegate void CanvasSizeChanger();
        public CanvasSizeChanger CanvasSizeChange;

        public abstract string variant {
            get;
        }

        /// <summary>
        /// currentVariant is the default struct until SetWhichM selects one, so this logs an error
        /// and returns null then.
        /// </summary>
        public string GetSpriteVariant () {
            if (currentVariant.vName == null)
                Utils.logError ("spriteVariant NOT DEFINED in resolution");
            return currentVariant.vName;
        }

        /// <summary>
        /// Before a selection it logs the same error and returns a zero vector.
        /// </summary>
        public Vector2 GetSizeVariant () {
            if (currentVariant.vName == null)
                Utils.logError ("spriteVariant NOT DEFINED in resolution");
            return currentVariant.size;
        }


        /// <summary>
        /// Height over width: 750x1334 gives 1.78, and a 1024x768 window gives 0.75.
        /// </summary>
        public float deviceRatio => this.screen.y / this.screen.x;
        /// <summary>
        /// The thresholds nest: 1024x768 (0.75) is canvas ratio only, 1920x1080 (0.5625) is also
        /// wide, and 2560x1080 (0.42) is ultra wide too.
        /// </summary>
        public bool IsCanvasRatio => this.deviceRatio < 0.76f;
        public bool IsWideCanvas => this.deviceRatio < 0.57f;
        public bool IsUltraWideCanvas => this.deviceRatio < 0.43f;

        public enum DeviceLongRatio { EXTRA_LONG, LONG, NORMAL }

        /// <summary>
        /// For example, 1080x2340 (2.17) is EXTRA_LONG, 1080x2160 (2.0) is LONG, and 750x1334
        /// (1.78) is NORMAL.
        /// </summary>
        public DeviceLongRatio longRatioType => this.deviceRatio >= 2.1f ? DeviceLongRatio.EXTRA_LONG : this.deviceRatio >= 1.9f ? DeviceLongRatio.LONG : DeviceLongRatio.NORMAL;

        public abstract Vector2 CanvasScale { get; }
        public abstract float CanvasAspectMatch { get; }
        public abstract int ratioFix { get; }
        public abstract float PixelsPerUnit { get; }
        public abstract void Initiate();
        public abstract void SetRatioContainer( RectTransform rectTransform );
        public abstract void ApplyRatioFix( RectTransform rectTransform );
        public abstract void SetAspectCamera();

        public void SetCanvasProps( CanvasScaler scaler ) {
            scaler.referenceResolution = this.CanvasScale;
            scaler.matchWidthOrHeight = this.CanvasAspectMatch;
            scaler.referencePixelsPerUnit = this.PixelsPerUnit;
        }

        protected virtual void Awake() {
            ME = this;
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// diffAbs starts at 10000 as a not-found marker. Example: "M3" with screen.x 750 compares
        /// M3 (-110), M32x (0) and M33x (492), and picks M32x. With no match, currentVariant stays
        /// as it was and an error is logged.
        /// </summary>
        protected void SetWhichM( string mNumber ) {         
            var diffAbs = 10000f;
            
            Variant selected = default;

            foreach (var variant in Array.FindAll( Ms, item => item.vName.Contains( mNumber ) )) {
                
                var diff = variant.size.x - this.screen.x;
                if(Mathf.Abs( diff ) < diffAbs) {
                    diffAbs = Mathf.Abs( diff );
                    selected = variant;
                }
            }

            if ( diffAbs < 10000f ) {
                this.currentVariant = selected;
            } else {
                Utils.log ("current platform" + Application.platform);
                Utils.logError ("no variant could be selected");
            }
        }

        /// <summary>
        /// Diagonal in pixels over DPI: 1080x1920 at 480 DPI gives sqrt(4852800) ≈ 2203, or about
        /// 4.59.
        /// </summary>
        protected float CalcInches() {

            var x = this.screen.x * this.screen.x;
            var y = this.screen.y * this.screen.y;
            var inches = x + y;
            inches = Mathf.Sqrt( inches );
            return inches / this.screenDPI;
        }

        public override string ToString() {
            return this.currentVariant.vName + " screen=" + this.screen + " inches=" + this.deviceInches + " ratio="+deviceRatio + " isLongRatio=" + this.DeviceIsLongRatio +" isTablet="+ this.DeviceIsTablet +" DPI=" + this.screenDPI;
        }

        protected struct Variant {
            public string vName;
            public string spriteName;
            public Vector2 size;
        }

        /// <summary>
        /// On CANVAS it sets fixResolution, so Update starts watching, and forces the window size
        /// before reading Screen.
        /// </summary>
        protected Vector2 DeviceScreen() {

            if( BaseProfile.ME.platform == Platform.CANVAS ) {
                this.fixResolution = true;
                this.SetCanvasSize();
            }
            return new Vector2( Screen.width, Screen.height );
        }

        protected bool fixResolution;

        protected const int GAMEROOM_TAB_HEIGHT = 111;

        /// <summary>
        /// Only runs when fixResolution is set; a change of more than 0.01 in either dimension
        /// reapplies SetCanvasSize.
        /// </summary>
        protected void Update() {

            if ( !this.fixResolution) return;

            if ( Math.Abs(this.screen.x - Screen.width) > 0.01f || Math.Abs(this.screen.y - Screen.height) > 0.01f) {
                Utils.print( "SCREEN SIZE "+Screen.width+","+Screen.height );
                this.SetCanvasSize();
            }
        }

        /// <summary>
        /// A monitor wider than 1024 gets a 1024x768 window, any other gets 1024x657; listeners run
        /// after screen is updated.
        /// </summary>
        public void SetCanvasSize() {

            if( Screen.currentResolution.width > 1024 ) {

                Screen.SetResolution( 1024, 768, false );
                this.screen = new Vector2(1024,768);

            } else {
                Screen.SetResolution( 1024, 657, false );
                this.screen = new Vector2( 1024, 657 );
            }
            this.CanvasSizeChange?.Invoke();
        }

        protected VariantController() { }
    }

}
