/*
 * Base component for pooled objects: OnCollect shows the object and marks it in use, and OnRelease
 * hides it and clears the mark that isUsing reports. Overrides that skip the base call leave both
 * the flag and the active state unchanged.
 */
namespace com.zalrotor.domain.ui.pooling
{
    public abstract class ZalrotorPoolObject : d2.ZalrotorComponent, IPooling
    {
        protected bool mIsUsing;

        public virtual string objectName()
        {
            return "";
        }

        public bool isUsing()
        {
            return mIsUsing;
        }

        public virtual void OnCollect()
        {
            gameObject.SetActive(true);
            mIsUsing = true;
        }

        public virtual void OnRelease()
        {
            gameObject.SetActive(false);
            mIsUsing = false;
        }
    }
}
