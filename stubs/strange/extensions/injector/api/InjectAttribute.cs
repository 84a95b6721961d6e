// Stand-in for StrangeIoC's [Inject] attribute (global namespace, as in StrangeIoC): marks a public property the
// injector fills, by its type and an optional name (an enum value, string or any object compared by Equals).
using System;

[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
public class Inject : Attribute
{
    public Inject()
    {
    }

    public Inject(object n)
    {
        name = n;
    }

    public object name { get; set; }
}
