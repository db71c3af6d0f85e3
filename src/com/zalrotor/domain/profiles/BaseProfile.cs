/*
 * What a build of the game is: its platform, where its server and its asset bundles are, and how
 * it runs. The game's own profile extends it and becomes ME when it is made.
 */
using com.zalrotor.domain.domain.main;

namespace com.zalrotor.domain.profiles
{
    public abstract class BaseProfile
    {
        public static BaseProfile ME { get; private set; }

        public class AssetsSource
        {
            public string address;
            public string name;
        }

        protected BaseProfile()
        {
            ME = this;
        }

        public abstract Platform platform { get; }
        public abstract string platformId { get; }
        public abstract string uniqueId { get; }
        public abstract string endpointAddress { get; }
        public abstract AssetsSource assetsSource { get; }
        public virtual bool production => false;
        public virtual bool validationMode => false;
        public virtual bool isAssetLocal => true;
        public virtual bool runInBackground => true;
    }
}
