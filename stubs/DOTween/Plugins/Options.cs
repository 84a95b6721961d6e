// Stand-in for DOTween's DG.Tweening.Plugins.Options (no engine here): the option types that name a tweener's kind.
namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions { }

    public struct ColorOptions { }
}
