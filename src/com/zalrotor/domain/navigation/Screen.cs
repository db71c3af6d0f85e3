/*
 * Base for navigation screens, holding an id that cannot change.
 */
namespace com.zalrotor.domain.navigation
{
    public abstract class Screen
    {
        public readonly string id;
        protected Screen(string id) {
            this.id = id;
        }
    }
}
