// Stand-in for the Ninject package (not served by any registry here): a kernel that binds a type to another
// type or to a method and builds objects through their constructors, resolving the parameters from its bindings.
using System;
using System.Collections.Generic;
using System.Linq;
using Ninject.Modules;

namespace Ninject
{
    public interface IKernel : IDisposable
    {
        Binding<T> Bind<T>();
        object TryGet(Type service);
    }

    public class StandardKernel : IKernel
    {
        readonly Dictionary<Type, Func<object>> bindings = new Dictionary<Type, Func<object>>();

        public Binding<T> Bind<T>()
        {
            return new Binding<T>(this, method => bindings[typeof(T)] = method);
        }

        // A bound service, else a class built through its largest constructor; null for what cannot be built.
        public object TryGet(Type service)
        {
            Func<object> method;
            if (bindings.TryGetValue(service, out method))
                return method();
            if (service.IsAbstract || service.IsInterface || service.ContainsGenericParameters)
                return null;
            var constructor = service.GetConstructors().OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
            if (constructor == null)
                return null;
            var arguments = constructor.GetParameters().Select(p => TryGet(p.ParameterType)).ToArray();
            return arguments.Contains(null) ? null : constructor.Invoke(arguments);
        }

        public void Dispose()
        {
            bindings.Clear();
        }
    }
}

// The binding syntax; NinjectWebCommon names this namespace.
namespace Ninject.Modules
{
    public class Binding<T>
    {
        readonly IKernel kernel;
        readonly Action<Func<object>> bind;

        public Binding(IKernel kernel, Action<Func<object>> bind)
        {
            this.kernel = kernel;
            this.bind = bind;
        }

        public void To<TImplementation>() where TImplementation : T
        {
            bind(() => kernel.TryGet(typeof(TImplementation)));
        }

        public void ToMethod(Func<IKernel, T> method)
        {
            bind(() => method(kernel));
        }
    }
}
