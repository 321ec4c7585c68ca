// Stand-in for Mono.Android's Java.Lang: the Java peer base class, Throwable, Class and
// Thread's uncaught-exception handler. No Java VM runs here.
using System;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public Object()
        {
        }

        /// <summary>The Java class of this object.</summary>
        public Class Class => Class.FromType(GetType());

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public class Throwable : System.Exception
    {
        public Throwable()
        {
        }

        public Throwable(string message) : base(message)
        {
        }

        public Throwable(string message, System.Exception cause) : base(message, cause)
        {
        }
    }

    public sealed class Class : Object
    {
        readonly Type type;

        Class(Type type)
        {
            this.type = type;
        }

        /// <summary>The Java name of the class ("android.nfc.tech.Ndef" for Android.Nfc.Tech.Ndef).</summary>
        public string Name => (type.Namespace == null ? string.Empty : type.Namespace.ToLowerInvariant() + ".") + type.Name;

        public static Class FromType(Type type) => new Class(type);

        /// <summary>A declared field; no Java object is behind it here, so reading it gives null.</summary>
        public Reflect.Field GetDeclaredField(string name) => new Reflect.Field(name);

        public override string ToString() => "class " + Name;
    }

    public class Thread : Object
    {
        public Thread(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public static IUncaughtExceptionHandler DefaultUncaughtExceptionHandler { get; set; }

        public interface IUncaughtExceptionHandler : IDisposable
        {
            void UncaughtException(Thread t, Throwable e);
        }
    }
}

namespace Java.Lang.Reflect
{
    public sealed class Field : Java.Lang.Object
    {
        internal Field(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public bool Accessible { get; set; }

        public Java.Lang.Object Get(Java.Lang.Object obj) => null;
    }
}
