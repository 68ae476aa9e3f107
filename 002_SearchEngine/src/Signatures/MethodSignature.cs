/*
 * Describes a callable: its name, parameter names, allowed argument count range, argument type
 * codes and a string-keyed table.
 */
using Collections2;

namespace Signatures
{
    internal class MethodSignature
    {
        public string Name;

        public string[] ParameterNames;

        public short MinArgCount;

        public short MaxArgCount;

        public short[] ArgTypes;

        public StringKeyTable Lookup;

        public MethodSignature(string name, string[] parameterNames, short minArgCount, short maxArgCount, short[] argTypes, StringKeyTable lookup)
        {
            // This four-element array is replaced by the argTypes reference assigned below.
            ArgTypes = new short[4];
            Name = name;
            ParameterNames = parameterNames;
            MinArgCount = minArgCount;
            MaxArgCount = maxArgCount;
            ArgTypes = argTypes;
            Lookup = lookup;
        }
    }
}
