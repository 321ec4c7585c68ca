// Stand-in for Mono.Android's Android.Runtime: the hook for uncaught Java exceptions and the
// resource id update of the generated Resource classes.
using System;
using System.Linq;
using System.Reflection;

namespace Android.Runtime
{
    public class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(Exception e)
        {
            Exception = e;
        }

        public Exception Exception { get; }

        public bool Handled { get; set; }
    }

    public static class AndroidEnvironment
    {
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        /// <summary>An exception reached the Java side unhandled; true when a handler marked it handled.</summary>
        internal static bool RaiseUnhandled(Exception e)
        {
            var args = new RaiseThrowableEventArgs(e);
            UnhandledExceptionRaiser?.Invoke(null, args);
            return args.Handled;
        }
    }

    public static class ResourceIdManager
    {
        static bool done;

        /// <summary>
        /// Once: calls the application's Resource.UpdateIdValues() (the assembly marked
        /// [ResourceDesigner(IsApplication = true)]), which copies the app's ids into the libraries'.
        /// </summary>
        public static void UpdateIdValues()
        {
            if (done)
            {
                return;
            }
            done = true;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                var designer = assembly.GetCustomAttributes<ResourceDesignerAttribute>().FirstOrDefault(a => a.IsApplication);
                if (designer == null)
                {
                    continue;
                }
                MethodInfo update = assembly.GetType(designer.FullName)?.GetMethod("UpdateIdValues", BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null);
                update?.Invoke(null, null);
                return;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName)
        {
            FullName = fullName;
        }

        public string FullName { get; }

        public bool IsApplication { get; set; }
    }
}
