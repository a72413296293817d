using System;
using System.Windows.Forms;

// This class defines the hardware specific properties for the Anritsu VNA
namespace JalreRo
{
    class Constants
    {
        /// <summary>
        /// Not readonly, so any code may reassign this shared path at runtime.
        /// </summary>
        public static string AnritsuVNAPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Documents\National Instruments\NI-VNA";
    }
}
