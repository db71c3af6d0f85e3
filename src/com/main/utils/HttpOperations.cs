/*
 * Declares a class with no members or behavior.
 */
namespace com.main.utils
{
    public class HttpOperations
    {
    }
}
