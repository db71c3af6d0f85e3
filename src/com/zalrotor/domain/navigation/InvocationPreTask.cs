/*
 * Contract for a single step that is processed with a MultiCallback.
 */
using com.zalrotor.airong.utils.services;

namespace com.zalrotor.domain.navigation
{
    public interface InvocationPreTask
    {
        void process(MultiCallback mcallback);
    }
}
