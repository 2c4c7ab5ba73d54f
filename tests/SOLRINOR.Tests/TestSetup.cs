using System.Windows.Forms;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

namespace SOLRINOR.Tests
{
    internal static class TestSetup
    {
        /// <summary>
        /// What Program.Main does before any form is made: web replies are not posted back to a
        /// Windows Forms thread (under Mono a thread blocked in an End... call would never get them),
        /// and the URL encoder is set before System.Web could load its configuration.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Initialize()
        {
            WindowsFormsSynchronizationContext.AutoInstall = false;
            System.Web.Util.HttpEncoder.Current = new System.Web.Util.HttpEncoder();
        }
    }
}
