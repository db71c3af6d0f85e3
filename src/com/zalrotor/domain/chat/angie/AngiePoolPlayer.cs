/*
 * Poll sent by the controller; it adds the player's translation locale code after the counter.
 */
using com.zalrotor.domain.domain.main;
using com.zalrotor.domain.domain.remoting;
using ucss.amf;

namespace com.zalrotor.domain.chat.angie
{
    public class AngiePoolPlayer : AngiePool, LogIgnore
    {
        public override void WriteExternal(IDataOutput output) {
            base.WriteExternal(output);
            output.Write(Player.ME.translationLocale.code);
        }
    }
}
