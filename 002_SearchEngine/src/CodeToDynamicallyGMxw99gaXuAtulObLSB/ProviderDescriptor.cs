/*
 * Pairs a class GUID with its TypeDescriptor as a plain value.
 */
using System;
using jqFaLPpHH0NM1ptbkHh;

namespace Descriptors
{
    internal struct ProviderDescriptor
    {
        public Guid ClassId;
		public TypeDescriptor Descriptor;
    }
}
