// Stand-in for StrangeIoC's strange.extensions.sequencer namespace: the game names it in a using line and uses none of its types.
namespace strange.extensions.sequencer
{
}
