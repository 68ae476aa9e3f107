/*
 * Declares the internal Links type with getNumLinks, typed to return an int count, and getLink,
 * typed to return the Link at an int index.
 */
using System;

namespace Zallavio.Text.PDF.Accurate
{
    internal class Links
    {
        internal int getNumLinks()
        {
            throw new InvalidOperationException("The method or operation is not implemented.");
        }

        internal Link getLink(int i)
        {
            throw new InvalidOperationException("The method or operation is not implemented.");
        }
    }
}
