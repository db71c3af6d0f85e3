/*
 * Contract for pooled objects, with release and collect hooks and an in-use query.
 */
namespace com.zalrotor.domain.ui.pooling
{
    public interface IPooling
    {
        void OnRelease();
        void OnCollect();
        bool isUsing();
    }
}
