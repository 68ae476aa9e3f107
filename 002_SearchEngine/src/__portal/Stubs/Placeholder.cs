/*
 * An empty class whose constructor does nothing.
 */
namespace Stubs
{
    internal class Placeholder
    {
        public Placeholder()
        {
        }
    }
}
