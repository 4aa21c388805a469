/*
 * Wires up Ninject dependency injection for the web application: assembly attributes run Start
 * before the application starts and Stop when it shuts down. Start registers the per-request and
 * Ninject HTTP modules, then hands CreateKernel to the bootstrapper, which builds the kernel and
 * registers the three repository bindings the controllers depend on.
 */
using System;
using System.Web;
using System.Web.Http;
using System.Web.Mvc;
using Microsoft.Web.Infrastructure.DynamicModuleHelper;
using Ninject;
using Ninject.Web.Common;
using MusicCloud.Models;
using Ninject.Modules;
using WebActivatorEx;
[assembly: WebActivatorEx.PreApplicationStartMethod(typeof(MusicCloud.App_Start.NinjectWebCommon), "Start")]
[assembly: ApplicationShutdownMethod(typeof(MusicCloud.App_Start.NinjectWebCommon), "Stop")]

namespace MusicCloud.App_Start
{
    public static class NinjectWebCommon
    {
        /// <summary>
        /// One bootstrapper serves both Start and Stop, so ShutDown releases the kernel that
        /// Initialize created.
        /// </summary>
        private static readonly Bootstrapper bootstrapper = new Bootstrapper();
        public static void Start()
        {
            // The modules are registered before Initialize builds the kernel.
            DynamicModuleUtility.RegisterModule(typeof(OnePerRequestHttpModule));
            DynamicModuleUtility.RegisterModule(typeof(NinjectHttpModule));
            bootstrapper.Initialize(CreateKernel);
        }
        public static void Stop()
        {
            bootstrapper.ShutDown();
        }
        private static IKernel CreateKernel()
        {
            var kernel = new StandardKernel();
            // If any binding fails, the partly built kernel is disposed and the exception is
            // rethrown, so startup fails instead of running with an incomplete kernel.
            try
            {
                kernel.Bind<Func<IKernel>>().ToMethod(ctx => () => new Bootstrapper().Kernel);
                kernel.Bind<IHttpModule>().To<HttpApplicationInitializationHttpModule>();

                RegisterServices(kernel);
                return kernel;
            }
            catch
            {
                kernel.Dispose();
                throw;
            }
        }

        private static void RegisterServices(IKernel kernel)
        {
            // These bindings use Ninject's default transient scope, so each resolution creates a
            // new repository, and each repository opens its own database context.
            kernel.Bind<IAccountInterface>().To<Account>();
            kernel.Bind<IAdminInterface>().To<AdminRepo>();
            kernel.Bind<IHomeInterface>().To<HomeRepo>();
        }        
    }
}
