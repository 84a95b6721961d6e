// Stand-in for StrangeIoC's strange.extensions.command.impl.CommandBinding: an event key bound to command types.
using System;
using strange.extensions.command.api;
using strange.framework.api;
using strange.framework.impl;

namespace strange.extensions.command.impl
{
    public class CommandBinding : Binding, ICommandBinding
    {
        public CommandBinding(object key) : base(key, BindingConstraintType.MANY)
        {
        }

        public bool isSequence { get; private set; }

        public bool isOneOff { get; private set; }

        public ICommandBinding To<T>()
        {
            return To(typeof(T));
        }

        public ICommandBinding To(Type commandType)
        {
            if (!typeof(Command).IsAssignableFrom(commandType) || commandType.IsAbstract)
            {
                throw new BinderException(commandType.FullName + " is not a Command", BinderExceptionType.WRONG_VALUE_TYPE);
            }
            AddValue(commandType);
            return this;
        }

        public ICommandBinding InSequence()
        {
            isSequence = true;
            return this;
        }

        public ICommandBinding Once()
        {
            isOneOff = true;
            return this;
        }
    }
}
