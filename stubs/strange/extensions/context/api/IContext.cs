// Stand-in for StrangeIoC's strange.extensions.context.api.IContext.
namespace strange.extensions.context.api
{
    public interface IContext
    {
        IContext Start();
        void AddView(object view);
        void RemoveView(object view);
    }
}
