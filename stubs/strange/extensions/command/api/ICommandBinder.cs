// Stand-in for StrangeIoC's strange.extensions.command.api.ICommandBinder.
namespace strange.extensions.command.api
{
    public interface ICommandBinder
    {
        ICommandBinding Bind(object key);
    }
}
