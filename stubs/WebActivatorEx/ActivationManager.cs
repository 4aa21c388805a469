// Stand-in for the WebActivatorEx package (not served by any registry here): before the application starts it calls
// the methods that the site's assemblies name in PreApplicationStartMethod, and when the application ends those
// named in ApplicationShutdownMethod.
using System;
using System.Linq;
using System.Web.Compilation;

[assembly: System.Web.PreApplicationStartMethod(typeof(WebActivatorEx.ActivationManager), "Run")]

namespace WebActivatorEx
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class PreApplicationStartMethodAttribute : Attribute
    {
        public PreApplicationStartMethodAttribute(Type type, string methodName)
        {
            Type = type;
            MethodName = methodName;
        }

        public Type Type { get; private set; }
        public string MethodName { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class ApplicationShutdownMethodAttribute : PreApplicationStartMethodAttribute
    {
        public ApplicationShutdownMethodAttribute(Type type, string methodName) : base(type, methodName)
        {
        }
    }

    public static class ActivationManager
    {
        public static void Run()
        {
            Call(typeof(PreApplicationStartMethodAttribute));
            AppDomain.CurrentDomain.DomainUnload += (sender, e) => Call(typeof(ApplicationShutdownMethodAttribute));
        }

        /// <summary>
        /// Methods run in discovery order; WebActivatorEx also sorts them by an Order property,
        /// which this stub lacks.
        /// </summary>
        static void Call(Type attributeType)
        {
            foreach (var assembly in BuildManager.GetReferencedAssemblies().Cast<System.Reflection.Assembly>())
                foreach (PreApplicationStartMethodAttribute attribute in assembly.GetCustomAttributes(attributeType, false))
                    if (attribute.GetType() == attributeType)
                        attribute.Type.GetMethod(attribute.MethodName).Invoke(null, null);
        }
    }
}
