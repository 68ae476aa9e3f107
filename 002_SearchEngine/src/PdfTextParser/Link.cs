/*
 * Declares the empty internal Link type that Links.getLink is typed to return.
 */
namespace Zallavio.Text.PDF.Accurate
{
    internal class Link
    {
    }
}
