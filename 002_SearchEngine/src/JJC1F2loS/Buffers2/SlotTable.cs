/*
 * Holds one CodeTable slot per day; slots start null and slotCount records the day count.
 */
#nullable disable
namespace Buffers2 {
  using CodeTables;

  internal class SlotTable {
    private CodeTable[] slots;
    private int slotCount;
    public SlotTable(int days) : base() {
      slotCount = days;
      slots = new CodeTable[days];
    }
  }
}
