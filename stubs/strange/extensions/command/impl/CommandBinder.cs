// Stand-in for StrangeIoC's strange.extensions.command.impl.CommandBinder: runs the commands bound to each event of
// the context dispatcher, in order, or InSequence (each after the previous one ends; a failure stops the rest).
// Exceptions from a command's Execute are not caught.
using System;
using System.Collections.Generic;
using strange.extensions.command.api;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.injector.impl;
using strange.framework.api;
using strange.framework.impl;

namespace strange.extensions.command.impl
{
    public class CommandBinder : ICommandBinder, ITriggerable
    {
        readonly Dictionary<object, CommandBinding> bindings = new Dictionary<object, CommandBinding>();
        readonly InjectionBinder injectionBinder;

        public CommandBinder(InjectionBinder injectionBinder)
        {
            this.injectionBinder = injectionBinder;
        }

        public ICommandBinding Bind(object key)
        {
            if (bindings.ContainsKey(key))
            {
                throw new BinderException("Commands are already bound to " + key, BinderExceptionType.CONFLICT_IN_BINDER);
            }
            CommandBinding binding = new CommandBinding(key);
            bindings[key] = binding;
            return binding;
        }

        public void Trigger(object key, IEvent evt)
        {
            CommandBinding binding;
            if (!bindings.TryGetValue(key, out binding))
            {
                return;
            }
            if (binding.isOneOff)
            {
                bindings.Remove(key);
            }
            object[] commandTypes = binding.value as object[];
            if (commandTypes == null)
            {
                return;
            }
            if (binding.isSequence)
            {
                RunSequence(commandTypes, 0, evt);
                return;
            }
            foreach (Type commandType in commandTypes)
            {
                Run(commandType, evt, null);
            }
        }

        void RunSequence(object[] commandTypes, int index, IEvent evt)
        {
            if (index < commandTypes.Length)
            {
                Run((Type)commandTypes[index], evt, failed =>
                {
                    if (!failed)
                    {
                        RunSequence(commandTypes, index + 1, evt);
                    }
                });
            }
        }

        void Run(Type commandType, IEvent evt, Action<bool> onFinish)
        {
            Command command = (Command)Activator.CreateInstance(commandType);
            command.onFinish = onFinish;
            EventCommand eventCommand = command as EventCommand;
            if (eventCommand != null)
            {
                eventCommand.evt = evt;
            }
            injectionBinder.Inject(command);
            command.Execute();
            if (!command.retain)
            {
                command.Finish(false);
            }
        }
    }
}
