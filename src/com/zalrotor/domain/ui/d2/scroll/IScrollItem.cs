/*
 * Contract for an item with a settable index and a reset.
 */
namespace com.zalrotor.domain.ui.d2.scroll
{
    public interface IScrollItem
    {
        int currentIndex { get; set; }
        void reset();
    }
}
