// Stand-in for StrangeIoC's strange.framework.api.BindingConstraintType: how many values a SemiBinding holds.
namespace strange.framework.api
{
    public enum BindingConstraintType
    {
        ONE,
        MANY
    }
}
