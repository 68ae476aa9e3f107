/*
 * Five independent integer fields, each zero until assigned.
 */
using BinaryReading;

namespace Slots
{
	internal class SlotSet
	{
		internal int Slot0;

		internal int Slot1;

		internal int Slot2;

		internal int Slot3;

		internal int Slot4;
	}
}
