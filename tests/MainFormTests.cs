using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;
using DriverWrapper.DriverWrapper_Vesuvius;

namespace JalreRo.Tests
{
    [TestFixture]
    public class MainFormTests
    {
        private MainForm form;

        private static void SetBoards(int vesuvius, int krakatoa)
        {
            Environment.SetEnvironmentVariable("VESUVIUS_BOARDS", vesuvius.ToString());
            Environment.SetEnvironmentVariable("KRAKATOA_BOARDS", krakatoa.ToString());
        }

        private string Label(string name)
        {
            return form.Controls[name].Text;
        }

        private void Exit()
        {
            ((Button)form.Controls["exitBtn"]).PerformClick();
        }

        [TearDown]
        public void CloseForm()
        {
            if (form != null && !form.IsDisposed)
            {
                form.Show();
                Exit();
            }
            form = null;
        }

        [Test]
        public void StartOnOneBoardShowsItsSlotAndRevisions()
        {
            SetBoards(1, 0);
            form = new MainForm();
            form.Show();
            Assert.AreEqual("2", Label("slotNumVal"));
            Assert.AreEqual("1.4.2f120", Label("fmRevVal"));
            Assert.AreEqual("2.1.0f300", Label("fpgaRevVal"));
        }

        [Test]
        public void BoardChosenInDeviceEnumerationIsOpened()
        {
            SetBoards(1, 1);
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 200;
            timer.Tick += delegate
            {
                foreach (Form open in Application.OpenForms)
                {
                    if (open is DeviceEnumeration)
                    {
                        timer.Stop();
                        ((ListBox)open.Controls["deviceListBox"]).SelectedIndex = 1;
                        ((Button)open.Controls["okBtn"]).PerformClick();
                        return;
                    }
                }
            };
            timer.Start();
            form = new MainForm();
            timer.Dispose();
            form.Show();
            Assert.AreEqual("10", Label("slotNumVal"));
            Assert.AreEqual("3.0.1b40", Label("fmRevVal"));
        }

        [Test]
        public void ExitFreesTheBoard()
        {
            SetBoards(1, 0);
            form = new MainForm();
            form.Show();
            Exit();
            Assert.AreEqual(WD_Vesuvius_RetType.SUCCESS, VesuviusDriverWrapper.WD_Vesuvius_RegisterDevice(0));
            VesuviusDriverWrapper.WD_Vesuvius_UnRegisterDevice(0);
        }

        [Test]
        public void SimulatedStartOpensNoBoard()
        {
            // where ReadHamConfig looks under Mono: File.Exists takes the path as it is, XmlTextReader with '/' for '\'
            string commonData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string checkedPath = commonData + "\\National Instruments\\NI-VNA\\Dependencies\\Serialization\\HamConfig.xml";
            string readPath = checkedPath.Replace('\\', '/');
            Directory.CreateDirectory(Path.GetDirectoryName(readPath));
            File.WriteAllText(readPath, "<HamConfig><useSimulatedData> true </useSimulatedData></HamConfig>");
            File.Copy(readPath, checkedPath, true);
            try
            {
                SetBoards(1, 0);
                form = new MainForm();
            }
            finally
            {
                File.Delete(checkedPath);
                Directory.Delete(commonData + "/National Instruments", true);
            }
            Assert.IsNull(form.Datafilter);
            Assert.AreEqual(WD_Vesuvius_RetType.SUCCESS, VesuviusDriverWrapper.WD_Vesuvius_RegisterDevice(0));
            VesuviusDriverWrapper.WD_Vesuvius_UnRegisterDevice(0);
        }

        [Test]
        public void NonMarqueProgressDisplayedFromAnotherThreadCloses()
        {
            NonMarqueProgress progress = new NonMarqueProgress("Testing", "NI-VNA");
            Thread worker = new Thread(progress.Display);
            worker.Start();
            for (int i = 0; i < 100 && !(progress.IsHandleCreated && progress.Visible); i++)
            {
                Thread.Sleep(50);
            }
            Assert.IsTrue(progress.IsDisplay);
            progress.CloseDlg();
            Assert.IsTrue(worker.Join(5000));
            Assert.IsFalse(progress.IsDisplay);
        }
    }
}
