/*
 * Bit flags for left, right, up and down that combine with bitwise OR.
 */
using System;

namespace com.zalrotor.domain.ui.d2.scroll
{
    [Flags]
    public enum Direction
    {
        NONE = 0,
        LEFT = 1,
        RIGHT = 2,
        UP = 4,
        DOWN = 8
    }
}
