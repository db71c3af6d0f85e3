/*
 * Holds Unity's zero and one vectors as static readonly fields, read once at type initialization.
 */
using UnityEngine;

namespace com.zalrotor.airong.utils {
    public static class Statics {
        public static readonly Vector2 VECTOR2_ZERO = Vector2.zero;
        public static readonly Vector2 VECTOR2_ONE = Vector2.one;
        public static readonly Vector3 VECTOR3_ZERO = Vector3.zero;
        public static readonly Vector3 VECTOR3_ONE = Vector3.one;
    }
}
