// Stand-in for StrangeIoC's strange.framework.api.IManagedList (the first commit's SemiBinding implements it).
namespace strange.framework.api
{
    public interface IManagedList
    {
        IManagedList Add(object value);
        IManagedList Add(object[] list);
        IManagedList Remove(object value);
        IManagedList Remove(object[] list);
        object value { get; }
    }
}
