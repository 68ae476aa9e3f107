/*
 * Right-shifts 32- and 64-bit integers. Non-negative values take the plain >> result, while
 * negative values add a correction term built from 2 shifted by the complement of b.
 */
using System;
using System.Security.Cryptography;

namespace ArithmeticShifts
{
    internal class ShiftHelpers
    {
        internal class SignPreservingShift
        {
            public static Int32 ShiftRightSigned(Int32 a, Int32 b)
            {
                if (a >= 0)
                    return a >> b;
                return (a >> b) + (2 << ~b);
            }

            public static Int64 ShiftRightSigned(Int64 a, Int32 b)
            {
                if (a >= 0)
                    return a >> b;

                return (a >> b) + (2 << ~b);
            }
        }
    }
}
