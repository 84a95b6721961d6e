// Stand-in for StrangeIoC's strange.extensions.argument.impl namespace: the game names it in using lines and uses none of its types.
namespace strange.extensions.argument.impl
{
}
