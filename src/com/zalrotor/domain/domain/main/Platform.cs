/*
 * Fixed set of platform values, each registered by its id in a lookup table when created, so get
 * can find it by that exact, case-sensitive id. Which welcome credential a platform builds depends
 * only on whether it is CANVAS.
 */
using com.zalrotor.airong.error;
using com.zalrotor.domain.domain.maskavo;
using System.Collections.Generic;

namespace com.zalrotor.domain.domain.main {
    public class Platform {
        /// <summary>
        /// Declared before the instances because static initialisers run in text order. Placed
        /// after them, the constructor would write to a null table.
        /// </summary>
        private static readonly Dictionary<string, Platform> HASH = new Dictionary<string, Platform>();

        public static readonly Platform CANVAS = new Platform("canvas");
        public static readonly Platform IOS = new Platform("IOS");
        public static readonly Platform ANDROID = new Platform("ANDROID");
        public static readonly Platform AMAZON = new Platform("AMAZON");
        public static readonly Platform UNITY_PLAYER = new Platform("UNITY_PLAYER");

        public readonly string id;

        private Platform(string id) {
            this.id = id;
            HASH[id] = this;
        }

        public static Platform get(string code) {
            // An unknown code, including "CANVAS" in upper case, throws KeyNotFoundException.
            return HASH[code];
        }

        public override string ToString() {
            return id;
        }

        public WelcomeCredential createWelcomeCredential() {
            if (mobile) {
                return new HardwareCredential();
            } else if (facebook) {
                return new FBCredential();
            } else {
                throw new ZalrotorException();
            }
        }

        /// <summary>
        /// Every platform other than CANVAS counts as mobile, including AMAZON and UNITY_PLAYER.
        /// The comparison is by reference, which holds because the private constructor allows only
        /// these instances.
        /// </summary>
        public bool mobile => this != Platform.CANVAS;

        public bool facebook => this == Platform.CANVAS;
    }
}
