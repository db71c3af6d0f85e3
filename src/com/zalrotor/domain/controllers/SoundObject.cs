/*
 * A queue of Sounds; the copy constructor lets SoundController consume a copy.
 */
using System.Collections.Generic;

namespace com.zalrotor.domain.controllers {
    public class SoundObject : Queue<Sound> {
        public SoundObject() : base() { }
        public SoundObject( SoundObject soundObject ) : base( soundObject ) { }
    }
}
