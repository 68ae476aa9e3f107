/*
 * A tree node value type with a leaf flag, a child array and an unsigned value.
 */
#nullable disable
namespace Trees;
using RecordModels;
internal struct TreeNode {
  internal bool isLeaf;
  internal TreeNode[] childNodes;
  internal uint value;
}
