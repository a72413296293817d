using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;
using DriverWrapper.DriverWrapper_Vesuvius;
using DriverWrapper.DriverWrapper_Krakatoa;

namespace JalreRo.Tests
{
    [TestFixture]
    public class MainFormTests
    {
        /// <summary>
        /// The form a test made; CloseForm exits it after the test so the board it holds is
        /// released before the next test counts free boards.
        /// </summary>
        private MainForm form;

        private static void SetBoards(int vesuvius, int krakatoa)
        {
            Environment.SetEnvironmentVariable("VESUVIUS_BOARDS", vesuvius.ToString());
            Environment.SetEnvironmentVariable("KRAKATOA_BOARDS", krakatoa.ToString());
        }

        /// <summary>
        /// Looks the control up by name among the form's top-level controls; a name not found there
        /// gives null and so a NullReferenceException.
        /// </summary>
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
            // Show comes first because Button.PerformClick does nothing on a control that cannot
            // be selected, and the forms made by Update are never shown.
            if (form != null && !form.IsDisposed)
            {
                form.Show();
                Exit();
            }
            // Cleared so the next TearDown does not act on this form again.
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
            // With a board of each kind, the test relies on MainForm's constructor waiting on
            // DeviceEnumeration; the WinForms timer ticks through the message loop the dialog runs
            // on this thread, so its handler can pick list entry 1 and press OK.
            SetBoards(1, 1);
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 200;
            timer.Tick += delegate
            {
                foreach (Form open in Application.OpenForms)
                {
                    if (open is DeviceEnumeration)
                    {
                        // Stopped before the click so a later tick cannot make a second choice.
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
            // Slot 10 and firmware 3.0.1b40 belong to 5632 board 0, so list entry 1 was that board
            // and MainForm opened it.
            Assert.AreEqual("10", Label("slotNumVal"));
            Assert.AreEqual("3.0.1b40", Label("fmRevVal"));
        }

        [Test]
        public void StartOnAGivenBoardOpensIt()
        {
            SetBoards(2, 0);
            // Board index 1 of two 5630 boards: slot 2 + 1 = 3, and firmware one build past board
            // 0's 1.4.2f120.
            form = new MainForm(1);
            form.Show();
            Assert.AreEqual("3", Label("slotNumVal"));
            Assert.AreEqual("1.4.2f121", Label("fmRevVal"));
            // Registering board 0 succeeds only if MainForm left it free; it is then released
            // because registrations outlast the test.
            Assert.AreEqual(WD_Vesuvius_RetType.SUCCESS, VesuviusDriverWrapper.WD_Vesuvius_RegisterDevice(0));
            VesuviusDriverWrapper.WD_Vesuvius_UnRegisterDevice(0);
        }

        [Test]
        public void DeviceEnumerationOffersOnlyFreeBoards()
        {
            SetBoards(2, 0);
            // Taking board 0 first makes GetDeviceInfo report it as not free, which leaves board 1
            // as the only board offered.
            VesuviusDriverWrapper.WD_Vesuvius_RegisterDevice(0);
            try
            {
                DeviceEnumeration devEnum = new DeviceEnumeration(2);
                Assert.AreEqual(1, devEnum.NumAvailableDevice);
                Assert.AreEqual(1, devEnum.GetDeviceSelected().Index);
            }
            finally
            {
                VesuviusDriverWrapper.WD_Vesuvius_UnRegisterDevice(0);
            }
        }

        [Test]
        public void ExitFreesTheBoard()
        {
            SetBoards(1, 0);
            form = new MainForm();
            form.Show();
            Exit();
            // Register returns ERROR_IN_USE while a board is still registered, so SUCCESS here
            // shows that Exit released board 0.
            Assert.AreEqual(WD_Vesuvius_RetType.SUCCESS, VesuviusDriverWrapper.WD_Vesuvius_RegisterDevice(0));
            VesuviusDriverWrapper.WD_Vesuvius_UnRegisterDevice(0);
        }

        [TestCase("<HamConfig><useSimulatedData> true </useSimulatedData></HamConfig>", true)]
        [TestCase("<HamConfig></HamConfig>", false)]
        public void HamConfigDecidesASimulatedStart(string hamConfig, bool simulated)
        {
            // where ReadHamConfig looks under Mono: File.Exists takes the path as it is, XmlTextReader with '/' for '\'
            string commonData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string checkedPath = commonData + "\\National Instruments\\NI-VNA\\Dependencies\\Serialization\\HamConfig.xml";
            string readPath = checkedPath.Replace('\\', '/');
            Directory.CreateDirectory(Path.GetDirectoryName(readPath));
            File.WriteAllText(readPath, hamConfig);
            // The same content is also copied to the backslash path; on a system with '/'
            // separators this path names a single file directly in commonData.
            File.Copy(readPath, checkedPath, true);
            try
            {
                SetBoards(1, 0);
                form = new MainForm();
            }
            finally
            {
                File.Delete(checkedPath);
                // Removes the tree made for readPath; checkedPath is deleted separately above
                // because it lies outside that tree where '\' is not a separator.
                Directory.Delete(commonData + "/National Instruments", true);
            }
            // A simulated start makes no DataFilter and leaves board 0 free, so registering it
            // succeeds; a real start holds the board, which TearDown then frees.
            Assert.AreEqual(simulated, form.Datafilter == null);
            Assert.AreEqual(simulated, VesuviusDriverWrapper.WD_Vesuvius_RegisterDevice(0) == WD_Vesuvius_RetType.SUCCESS);
            if (simulated)
            {
                VesuviusDriverWrapper.WD_Vesuvius_UnRegisterDevice(0);
            }
        }

        // Opens the only board and updates it through MainForm as HandleRecall does, after taking the board away
        // from under it when boardGone; returns what the board wrote.
        private string Update(MTEnum.FirmwareType type, int optionsLength, MTEnum.UpdateFirmwareStatus expected, bool boardGone = false)
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            // The fixed seed makes every run send the same bytes; 1300, 2100 and optionsLength are
            // the sizes that the board reports and asserts check.
            Random random = new Random(7);
            byte[] nios = new byte[1300], fpga = new byte[2100], options = new byte[optionsLength];
            random.NextBytes(nios);
            random.NextBytes(fpga);
            random.NextBytes(options);
            File.WriteAllBytes(Path.Combine(folder, "x.fpga"), nios);
            File.WriteAllBytes(Path.Combine(folder, "x.fpga1"), fpga);
            File.WriteAllBytes(Path.Combine(folder, "x.fpga2"), options);
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                form = new MainForm();
                // Unregistering both kinds is harmless because the kind with no board just returns
                // ERROR_NO_DEVICE; the form's board then refuses reads, writes and sends with
                // ERROR_NOT_REGISTERED.
                if (boardGone)
                {
                    VesuviusDriverWrapper.WD_Vesuvius_UnRegisterDevice(0);
                    KrakatoaDriverWrapper.WD_Driver_UnRegisterDevice(0);
                }
                // A NIOS update takes only the firmware file; any other type takes the firmware,
                // FPGA and options files.
                if (type == MTEnum.FirmwareType.NIOS)
                {
                    form.UpdateFirmware(Path.Combine(folder, "x.fpga"), type);
                }
                else
                {
                    form.UpdateFirmware(Path.Combine(folder, "x.fpga"), Path.Combine(folder, "x.fpga1"), Path.Combine(folder, "x.fpga2"), type);
                }
                Assert.AreEqual(expected, form.GetLastUpdateFirmwareStatus());
            }
            finally
            {
                Console.SetOut(console);
                Directory.Delete(folder, true);
            }
            return output.ToString();
        }

        [TestCase(1, 0, "NI-VNA 5630 board 0")]
        [TestCase(0, 1, "NI-VNA 5632 board 0")]
        public void FirmwareUpdateReachesTheBoard(int vesuvius, int krakatoa, string board)
        {
            SetBoards(vesuvius, krakatoa);
            string output = Update(MTEnum.FirmwareType.NIOS, 128, MTEnum.UpdateFirmwareStatus.Completed);
            StringAssert.IsMatch(board + ": received firmware, 1300 bytes, adler32 [0-9A-F]{8}, checksum matches", output);
        }

        [TestCase(1, 0, "NI-VNA 5630 board 0")]
        [TestCase(0, 1, "NI-VNA 5632 board 0")]
        public void FpgaUpdateReachesTheBoard(int vesuvius, int krakatoa, string board)
        {
            SetBoards(vesuvius, krakatoa);
            string output = Update(MTEnum.FirmwareType.FPGA, 128, MTEnum.UpdateFirmwareStatus.Completed);
            // An FPGA update sends the firmware image first, then the FPGA image, then the
            // options.
            StringAssert.IsMatch(board + ": received firmware, 1300 bytes, adler32 [0-9A-F]{8}, checksum matches", output);
            StringAssert.IsMatch(board + ": received FPGA, 2100 bytes, adler32 [0-9A-F]{8}, checksum matches", output);
            StringAssert.Contains(board + ": received FPGA options, 128 bytes", output);
        }

        [TestCase(1, 0)]
        [TestCase(0, 1)]
        public void FpgaUpdateWithOptionsNot128BytesFails(int vesuvius, int krakatoa)
        {
            SetBoards(vesuvius, krakatoa);
            // With 100 bytes of options instead of 128, the update fails and no options report
            // appears.
            StringAssert.DoesNotContain("FPGA options", Update(MTEnum.FirmwareType.FPGA, 100, MTEnum.UpdateFirmwareStatus.Fail));
        }

        [TestCase(1, 0)]
        [TestCase(0, 1)]
        [Timeout(10000)]
        public void FirmwareUpdateOfABoardThatIsGoneFails(int vesuvius, int krakatoa)
        {
            SetBoards(vesuvius, krakatoa);
            // With board 0 unregistered, every send is refused, so no report may appear and the
            // status must be Fail; the Timeout turns an update that never returns into a failure
            // after 10000 ms.
            StringAssert.DoesNotContain("received", Update(MTEnum.FirmwareType.NIOS, 128, MTEnum.UpdateFirmwareStatus.Fail, true));
        }

        [TestCase(MTEnum.FirmwareType.NIOS)]
        [TestCase(MTEnum.FirmwareType.FPGA)]
        [Timeout(10000)]
        public void UpdateFromAFileThatIsGoneFails(MTEnum.FirmwareType type)
        {
            SetBoards(1, 0);
            // a good update first, whose status must not answer for the next one
            Update(type, 128, MTEnum.UpdateFirmwareStatus.Completed);
            // A random name under the temp folder that is never created.
            string gone = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            if (type == MTEnum.FirmwareType.NIOS)
            {
                form.UpdateFirmware(gone, type);
            }
            else
            {
                form.UpdateFirmware(gone, gone, gone, type);
            }
            Assert.AreEqual(MTEnum.UpdateFirmwareStatus.Fail, form.GetLastUpdateFirmwareStatus());
        }

        [Test]
        public void MarqueProgressMadeWithoutArgumentsShowsAndCloses()
        {
            MarqueProgress progress = new MarqueProgress();
            progress.Show();
            progress.CloseForm();
            // IsDisposed shows that CloseForm closed the form shown without an owner.
            Assert.IsTrue(progress.IsDisposed);
        }

        [Test]
        public void NonMarqueProgressDisplayedFromAnotherThreadCloses()
        {
            NonMarqueProgress progress = new NonMarqueProgress("Testing", "NI-VNA");
            // Display runs on its own thread, so CloseDlg below is called from a thread other than
            // the dialog's.
            Thread worker = new Thread(progress.Display);
            worker.Start();
            // Polls at most 100 times, 50 ms apart (about five seconds), for the dialog to get a
            // handle and become visible.
            for (int i = 0; i < 100 && !(progress.IsHandleCreated && progress.Visible); i++)
            {
                Thread.Sleep(50);
            }
            Assert.IsTrue(progress.IsDisplay);
            progress.CloseDlg();
            // A join within 5000 ms shows that Display returned once the dialog closed.
            Assert.IsTrue(worker.Join(5000));
            Assert.IsFalse(progress.IsDisplay);
        }
    }
}
