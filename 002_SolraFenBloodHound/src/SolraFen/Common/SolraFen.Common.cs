// The namespace SolraFen.Common is imported by TruthTable.cs and LogicCountingNode.cs, which use
// none of its types. This declaration makes the namespace exist so those imports resolve.
namespace SolraFen.Common
{
}
