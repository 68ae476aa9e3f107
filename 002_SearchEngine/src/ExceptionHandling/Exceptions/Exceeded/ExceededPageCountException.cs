/*
 * Compares PropertyInfo objects by Name, so reflected properties can be sorted with a non-generic
 * IComparer.
 */
namespace PropertySorting
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Data.Common;


    using System.Reflection;
    using System.Security.Cryptography;

    internal class PropertyNameComparer : IComparer
    {
            public int Compare(object a, object b)
            {
                // Arguments that are not PropertyInfo cast to null, so reading Name throws.
                return string.Compare((a as PropertyInfo).Name, (b as PropertyInfo).Name);
            }
    }
}
