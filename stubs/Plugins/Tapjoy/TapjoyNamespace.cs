// Stand-in for the Tapjoy SDK: its `Tapjoy` namespace, which AdManager imports (it uses none of its types).
namespace Tapjoy { }
