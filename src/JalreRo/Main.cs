/*
 * Starts the Windows Forms application. It installs handlers for unhandled exceptions, creates the
 * main form, passing a device index parsed from the first command-line argument when one is given,
 * and runs the message loop. Exceptions escaping startup or the loop are reported in an
 * Abort/Retry/Ignore dialog with message and stack trace, except a device-in-use error, which gets
 * a short notice.
 */
using System;
using System.Threading;
using System.Windows.Forms;
  
namespace JalreRo
{
    static class Program
    {
         private static MainForm app;

        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            try
            {
                Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
                // CatchException routes exceptions on the UI thread to the ThreadException
                // handler; this mode has to be set before any form is created, which this order
                // keeps.
                Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
                            
                if (args.Length == 0)
                {
                    app = new MainForm();
                }
                else
                {
                    // A non-numeric or out-of-range argument throws here and is reported by the
                    // general catch below, since its type is not plain Exception.
                    UInt32 deviceIndex = Convert.ToUInt32(args[0]);
                    app = new MainForm(deviceIndex);
                }
                Application.Run(app);
            }
            catch (VNASystemException error)
            {
                if (error.ErrorCode == ExceptionEnum.DeviceInUse)
                {
                    // The top-most owner keeps the notice above other windows, and the return
                    // still runs the finally block.
                    using (Form owner = new Form() { TopMost = true })
                    {
                        MessageBox.Show(owner, "Another instance with same name is already running.");
                        return;
                    }
                }
                ShowThreadExceptionDialog(GetInstrumentString() + "Error", error);
            }
            catch (Exception excpt)
            {
                // MainForm has shown its own message before each plain Exception it throws
                if (excpt.GetType() != typeof(Exception))
                {
                    ShowThreadExceptionDialog(GetInstrumentString() + "Error", excpt);
                }
            }
            finally
            {
        
                Application.Exit();
            }
        }

        static string GetInstrumentString()
        {
            string name = "Contoso-VNA Utilities ";
            return name;
        }
        /// <summary>
        /// Handle unhandled exceptions of the application domain gracefully.
        /// </summary>
        static void CurrentDomain_UnhandledException( object sender,  System.UnhandledExceptionEventArgs  e)
        {
            try
            {
                DialogResult result = ShowThreadExceptionDialog( GetInstrumentString()+"Error", (Exception) e.ExceptionObject);
                // Each of the dialog's three buttons ends the process with exit code 1.
                if (result == DialogResult.Abort || result == DialogResult.Retry || result == DialogResult.Ignore)
                {
                    System.Environment.Exit(1);
                }
            }
            finally
            {
                Application.Exit();
            }
        }

        /// <summary>
        /// Handle Application_ThreadException gracefully in an event of managed exception not handled in a thread.
        /// </summary>
        static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            try
            {
                DialogResult result = ShowThreadExceptionDialog( GetInstrumentString()+"Error", e.Exception);
                // Only Abort exits; Retry and Ignore return to the running message loop.
                if (result == DialogResult.Abort)
                {
                    Application.Exit();
                }
            }
            catch
            {
                // If showing the dialog itself throws, the application exits.
                Application.Exit();
            }
          
        }

        static DialogResult ShowThreadExceptionDialog(string title, Exception e)
        {
            string errorMsg = "An application error occurred. Please contact Contoso customer service with the following information:\n\n";
            errorMsg = errorMsg + e.Message + "\n\nStack Trace:\n" + e.StackTrace;
            return MessageBox.Show(errorMsg, title,
                        MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Error);
        }
    }
}
