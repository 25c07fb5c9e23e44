using System;
using System.Configuration;
using System.Windows.Forms;
using CObreriaStatusBarActiveXControlLib;

namespace ValrovoApplication
{
    /// <summary>
    /// Starts Valrovo.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// Creates the stylus control that the StylusControl setting names and runs the main
        /// window with it.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Type stylusType = Type.GetType(ConfigurationManager.AppSettings["StylusControl"], true);
            CObreriaStatusBarActiveXControl stylus = (CObreriaStatusBarActiveXControl) Activator.CreateInstance(stylusType);
            Application.Run(new MainForm(stylus));
        }
    }
}
