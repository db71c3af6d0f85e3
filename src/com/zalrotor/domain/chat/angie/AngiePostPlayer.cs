/*
 * Post created by the controller for the player's text.
 */
using com.zalrotor.domain.domain.main;

namespace com.zalrotor.domain.chat.angie
{
    public class AngiePostPlayer : AngiePost
    {
        public AngiePostPlayer(string text = default) : base(text) {
        }
    }
}
