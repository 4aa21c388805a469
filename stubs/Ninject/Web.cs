// Stand-in for Ninject.Web.Common and Ninject.MVC5 (not served by any registry here): the bootstrapper keeps one
// kernel and hands it to MVC as its DependencyResolver; NinjectHttpModule starts the http modules bound in it.
// Nothing is bound per request or injected into the application here, so the other two modules have no work.
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Ninject.Web.Common
{
    public class Bootstrapper
    {
        static IKernel kernel;

        public IKernel Kernel
        {
            get { return kernel; }
        }

        public void Initialize(Func<IKernel> createKernelCallback)
        {
            kernel = createKernelCallback();
            DependencyResolver.SetResolver(kernel.TryGet, service => new[] { kernel.TryGet(service) }.Where(o => o != null));
        }

        public void ShutDown()
        {
            kernel.Dispose();
        }
    }

    public class NinjectHttpModule : IHttpModule
    {
        public void Init(HttpApplication context)
        {
            var module = (IHttpModule)new Bootstrapper().Kernel.TryGet(typeof(IHttpModule));
            if (module != null)
                module.Init(context);
        }

        public void Dispose()
        {
        }
    }

    public class OnePerRequestHttpModule : IHttpModule
    {
        public void Init(HttpApplication context)
        {
        }

        public void Dispose()
        {
        }
    }

    public class HttpApplicationInitializationHttpModule : IHttpModule
    {
        public void Init(HttpApplication context)
        {
        }

        public void Dispose()
        {
        }
    }
}
