// Stand-in for StrangeIoC's strange.extensions.promise.api namespace: the game names it in using lines and uses none of its types.
namespace strange.extensions.promise.api
{
}
