using com.zalrotor.domain.domain.maskavo;
using com.zalrotor.domain.domain.remoting;
using UnityEngine;
using com.zalrotor.domain.navigation;
using com.zalrotor.domain.qatools;
using com.zalrotor.airong.utils;
using com.zalrotor.airong.dp;

namespace com.zalrotor.domain.domain.main
{
    public class Reload : ZRemoteCommand<Reload>
    {
        //reload is a static singleton for a reason, a new instance of reload can run multiple times, giving a stack overflow
        //the static readonly boolean assert variable is a workaround the problem 
        static readonly BoolAsserter pendingReload = new BoolAsserter(false);

        public static void reload()
        {
            if (!tryProduce()) return;

            Utils.log("Reloading app");

            NavigatorServices.ME.reload();
            if (NetworkController.ME.everSucceeded)
                CredentialsServices.ME.hello(null, false);
            else
                NetworkController.ME.retrieve();
            
            Utils.log("everSucceeded="+NetworkController.ME.everSucceeded);
           Utils.logStackTrace();

        }

        private static bool tryProduce() { return pendingReload.tryProduce(); }
        public static bool tryConsume() { return pendingReload.tryConsume(); }

        protected override void execute(Reload promo)
        {
            reload();
        }

        [QaConsole("Reload", "This will force a reload using Reload.Reload()")]
        public static void ConsoleReload()
        {
            reload();
        }
    }
}
