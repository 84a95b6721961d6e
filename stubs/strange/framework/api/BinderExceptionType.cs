// Stand-in for StrangeIoC's strange.framework.api.BinderExceptionType: the kinds of binding fault.
namespace strange.framework.api
{
    public enum BinderExceptionType
    {
        CONFLICT_IN_BINDER,
        WRONG_VALUE_TYPE
    }
}
