/*
 * Declares an empty class with only a parameterless constructor; App holds one instance.
 */
namespace ElneRex
{
    public class HelperClass
    {
        public HelperClass()
        {
        }
    }
}
