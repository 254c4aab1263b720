// Stands in for the Java runtime types of Mono.Android (Java.Lang, Java.Util, Java.Util.Regex):
// Java objects are plain .NET objects here, and Java reflection and regular expressions map to
// .NET's.
using System.Linq;

namespace Java.Lang
{
    public class Object
    {
        public Class Class => new Class(GetType());
    }

    public interface ICharSequence { }

    public class Class : Object
    {
        internal readonly System.Type Type;
        public Class(System.Type type) { Type = type; }
        // Java method names are camel case; the .NET member of the same name is looked up.
        public Reflect.Method GetMethod(string name, params Class[] parameterTypes) =>
            new Reflect.Method(Type.GetMethods().FirstOrDefault(m => string.Equals(m.Name, name, System.StringComparison.OrdinalIgnoreCase)
                && m.GetParameters().Length == parameterTypes.Length) ?? throw new System.MissingMethodException(Type.FullName, name));
    }
}

namespace Java.Lang.Reflect
{
    public class Method : Java.Lang.Object
    {
        readonly System.Reflection.MethodInfo info;
        internal Method(System.Reflection.MethodInfo info) { this.info = info; }
        public Java.Lang.Object Invoke(Java.Lang.Object obj, params Java.Lang.Object[] args) => Wrap(info.Invoke(obj, args));
        static Java.Lang.Object Wrap(object value) => value as Java.Lang.Object ?? (value == null ? null : new Boxed(value));
        class Boxed : Java.Lang.Object
        {
            readonly object value;
            public Boxed(object value) { this.value = value; }
            public override string ToString() => value.ToString();
        }
    }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        readonly System.Globalization.CultureInfo culture;
        Locale(System.Globalization.CultureInfo culture) { this.culture = culture; }
        public static Locale Default => new Locale(System.Globalization.CultureInfo.CurrentCulture);
        public override string ToString() => culture.Name.Replace('-', '_');
    }
}

namespace Java.Util.Regex
{
    public sealed class Pattern : Java.Lang.Object
    {
        internal readonly System.Text.RegularExpressions.Regex Regex;
        Pattern(string pattern) { Regex = new System.Text.RegularExpressions.Regex(pattern); }
        public static Pattern Compile(string regex) => new Pattern(regex);
        /// <summary>
        /// Java's Pattern.quote wraps the text in \Q and \E; this stub escapes each metacharacter
        /// instead, as .NET does.
        /// </summary>
        public static string Quote(string text) => System.Text.RegularExpressions.Regex.Escape(text);
    }

    public sealed class Matcher : Java.Lang.Object
    {
        internal Matcher() { }
    }
}
