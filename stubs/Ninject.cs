// Stand-in for Ninject, Ninject.Web.Common and Ninject.MVC5, which no registry here serves:
// a kernel that binds services and builds classes through their constructors, the bootstrapper
// that hands the kernel to MVC's DependencyResolver, and the http modules NinjectWebCommon names.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Ninject
{
    public interface IKernel : IDisposable
    {
        Binding<T> Bind<T>();
        bool CanResolve(Type service);
        object Get(Type service);
    }

    public class Binding<T>
    {
        private readonly Action<Func<IKernel, object>> register;

        public Binding(Action<Func<IKernel, object>> register)
        {
            this.register = register;
        }

        public void To<TImplementation>() where TImplementation : T
        {
            // This stub resolves the implementation through the kernel's own Get, so a binding
            // made for TImplementation itself takes over here, whereas Ninject builds
            // TImplementation directly.
            register(kernel => kernel.Get(typeof(TImplementation)));
        }

        public void ToMethod(Func<IKernel, T> method)
        {
            register(kernel => method(kernel));
        }
    }

    public class StandardKernel : IKernel
    {
        private readonly Dictionary<Type, Func<IKernel, object>> bindings = new Dictionary<Type, Func<IKernel, object>>();

        public Binding<T> Bind<T>()
        {
            return new Binding<T>(method => bindings[typeof(T)] = method);
        }

        public bool CanResolve(Type service)
        {
            return bindings.ContainsKey(service) || (service.IsClass && !service.IsAbstract);
        }

        public object Get(Type service)
        {
            Func<IKernel, object> method;
            if (bindings.TryGetValue(service, out method))
            {
                return method(this);
            }
            if (!CanResolve(service))
            {
                throw new InvalidOperationException("No binding for " + service);
            }
            // This stub takes the constructor with the most parameters even when some of them
            // cannot be resolved, unlike Ninject, which prefers the constructor whose parameters
            // it can satisfy.
            var constructor = service.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            return constructor.Invoke(constructor.GetParameters().Select(p => Get(p.ParameterType)).ToArray());
        }

        public void Dispose()
        {
            bindings.Clear();
        }
    }
}

namespace Ninject.Web.Common
{
    public class Bootstrapper
    {
        private static IKernel kernel;

        public IKernel Kernel
        {
            get { return kernel; }
        }

        public void Initialize(Func<IKernel> createKernel)
        {
            kernel = createKernel();
            DependencyResolver.SetResolver(new KernelResolver(kernel));
        }

        public void ShutDown()
        {
            if (kernel != null)
            {
                kernel.Dispose();
                kernel = null;
            }
        }
    }

    public class KernelResolver : IDependencyResolver
    {
        private readonly IKernel kernel;

        public KernelResolver(IKernel kernel)
        {
            this.kernel = kernel;
        }

        public object GetService(Type serviceType)
        {
            return kernel.CanResolve(serviceType) ? kernel.Get(serviceType) : null;
        }

        public IEnumerable<object> GetServices(Type serviceType)
        {
            var service = GetService(serviceType);
            return service == null || serviceType.IsClass ? new object[0] : new[] { service };
        }
    }

    public class HttpModule : IHttpModule
    {
        public void Init(HttpApplication context)
        {
        }

        public void Dispose()
        {
        }
    }

    // The http module bound in the kernel has nothing to start.
    public class NinjectHttpModule : HttpModule
    {
    }

    // Nothing is bound per request, so there is nothing to release at a request's end.
    public class OnePerRequestHttpModule : HttpModule
    {
    }

    // The application class has nothing to be injected.
    public class HttpApplicationInitializationHttpModule : HttpModule
    {
    }
}
