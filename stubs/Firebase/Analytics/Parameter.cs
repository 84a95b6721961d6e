// Stand-in for Firebase's Firebase.Analytics.Parameter: one named event parameter holding a string, long or double.
using System.Globalization;

namespace Firebase.Analytics
{
    public class Parameter
    {
        readonly string name;
        readonly object value;

        public Parameter(string parameterName, string parameterValue) { name = parameterName; value = parameterValue; }
        public Parameter(string parameterName, long parameterValue) { name = parameterName; value = parameterValue; }
        public Parameter(string parameterName, double parameterValue) { name = parameterName; value = parameterValue; }

        public override string ToString() { return name + "=" + string.Format(CultureInfo.InvariantCulture, "{0}", value); }
    }
}
