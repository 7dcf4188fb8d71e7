// Stand-in for WebActivatorEx, which no registry here serves: System.Web starts this assembly
// before the application, and it runs the methods that the assemblies in bin/ name with
// PreApplicationStartMethod, then those named with ApplicationShutdownMethod when the application ends.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;

[assembly: PreApplicationStartMethod(typeof(WebActivatorEx.ActivationManager), "Run")]

namespace WebActivatorEx
{
    public abstract class MethodAttribute : Attribute
    {
        private readonly MethodInfo method;

        protected MethodAttribute(Type type, string methodName)
        {
            method = type.GetMethod(methodName);
        }

        public void Invoke()
        {
            method.Invoke(null, null);
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class PreApplicationStartMethodAttribute : MethodAttribute
    {
        public PreApplicationStartMethodAttribute(Type type, string methodName) : base(type, methodName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ApplicationShutdownMethodAttribute : MethodAttribute
    {
        public ApplicationShutdownMethodAttribute(Type type, string methodName) : base(type, methodName)
        {
        }
    }

    public static class ActivationManager
    {
        public static void Run()
        {
            var assemblies = Directory.GetFiles(HttpRuntime.BinDirectory, "*.dll").Select(Assembly.LoadFrom).ToList();
            // Start methods run in the order the assemblies and attributes come back, and this
            // stub has no Order property to sort them, unlike WebActivatorEx.
            foreach (var start in assemblies.SelectMany(a => a.GetCustomAttributes<PreApplicationStartMethodAttribute>()))
            {
                start.Invoke();
            }
            AppDomain.CurrentDomain.DomainUnload += (sender, e) =>
            {
                foreach (var stop in assemblies.SelectMany(a => a.GetCustomAttributes<ApplicationShutdownMethodAttribute>()))
                {
                    stop.Invoke();
                }
            };
        }
    }
}
