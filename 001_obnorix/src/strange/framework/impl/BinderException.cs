/*
 * Exception for binding failures that keeps a BinderExceptionType with the message; the
 * parameterless constructor leaves type at its default.
 */
using System;
using strange.framework.api;

namespace strange.framework.impl
{
    public class BinderException : Exception
    {
        public BinderExceptionType type { get; set; }

        public BinderException()
        {
        }

        public BinderException(string message, BinderExceptionType exceptionType) : base(message)
        {
            type = exceptionType;
        }
    }
}
