/*
 * Starts the WPF application after setting up resolution of dependency assemblies that are
 * embedded in this executable as manifest resources.
 */
using System;
using System.Windows;
using System.Reflection;
using System.Resources;
using System.IO;
using CommLibrary;
using Microsoft.Win32;
namespace MatrixUpdate
{
    internal class Program
    {
        [STAThread]
        public static void Main()
        {
          
            // handler resource to load and relative to this assembly
            AppDomain.CurrentDomain.AssemblyResolve += OnResolveAssembly;
            // Now run the real application
            App.Main();
        }
        /// <summary>
        /// Looks for a resource named after the assembly plus ".dll", with a culture folder prefix
        /// for non-invariant cultures, and loads it from its bytes. It returns null when none
        /// exists, so the runtime's normal failure applies.
        /// </summary>
        static Assembly OnResolveAssembly(object sender, ResolveEventArgs args)
        {
            try
            {
                //Check whether have the  resource file of this assembly
                Assembly currentAssembly = Assembly.GetExecutingAssembly();
                AssemblyName assemblyName = new AssemblyName(args.Name);
                string resorceName = assemblyName.Name + ".dll";
                if (!assemblyName.CultureInfo.Equals(System.Globalization.CultureInfo.InvariantCulture))//currently this situation do not occur yed
                    resorceName = string.Format("{0}\\{1}", assemblyName.CultureInfo, resorceName);
                using (Stream stream = currentAssembly.GetManifestResourceStream(resorceName))
                {
                    if (stream == null) return null;
                    byte[] buffer = new byte[(int)stream.Length];
                    stream.ReadExactly(buffer);
                    return Assembly.Load(buffer);
                }
            }
            catch (Exception ex)
            {
                // Any error is shown to the user, and null lets resolution continue as unresolved.
                System.Windows.MessageBox.Show(ex.Message);
                return null;
            }
        }
    }
}
