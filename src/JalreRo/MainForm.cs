/*
 * Runs a fixed dialog that finds one supported PCI device, registers it with its driver wrapper
 * through a data filter, shows its slot and decoded firmware and FPGA revisions, and lets the user
 * upload either a NIOS .bin image or a set of three FPGA files. The constructor picks the device,
 * either from a given id or by enumerating both driver families and asking the user when more than
 * one device is available. After that, the form's data filter carries the hardware calls. A button
 * click stays on the UI thread through file selection, then hands HandleRecall to a thread-pool
 * thread; that thread disables the form, shows a marquee progress dialog from another pool thread,
 * starts the upload, polls the filter's status until it leaves Started, and reports the outcome on
 * the UI thread. Exiting, or a user close, unregisters the device through the filter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using DriverWrapper_Krakatoa = DriverWrapper.DriverWrapper_Krakatoa;
using DriverWrapper_Vesuvius = DriverWrapper.DriverWrapper_Vesuvius;
using DriverConstants = DriverWrapper.DriverConstants;
using Microsoft.Win32;

namespace JalreRo
{
    /// <summary>
    /// Summary description for MainForm.
    /// </summary>
    public partial class MainForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Compared with devInfo.DeviceId to choose which driver wrapper registers the device and
        /// which .bin file name ValidateFile accepts.
        /// </summary>
        private const uint KRAKATOA_DEVICEID = 30191;
        private const uint VESUVIUS_DEVICEID = 29909;
        
        /// <summary>
        /// Created in MainForm_Load, so GetPathName must not run before the form has loaded.
        /// </summary>
        private OpenFileDialog recallDialog;
        

        /// <summary>
        /// Holds the file the user picked. On the FPGA path, ValidateFilesNeededForFirmwareUpgrade
        /// replaces it with the .fpga file found in the same folder.
        /// </summary>
        private string pathName = "";
        /// <summary>
        /// Set by HandleRecall before it starts ShowProgressBar, which reads it as the progress
        /// dialog's text.
        /// </summary>
        private string recallMsg="";

        /// <summary>
        /// Set only by ValidateFilesNeededForFirmwareUpgrade to the .fpga1 and .fpga2 files; they
        /// are passed as the second and third FPGA upload files.
        /// </summary>
        private string fpgaFile = "";
        private string optionFile = "";

        /// <summary>
        /// Written by the button handlers on the UI thread before HandleRecall starts, and read
        /// afterwards from worker threads to pick messages, titles and the upload overload.
        /// </summary>
        private MTEnum.FirmwareType firmwareType;

        /// <summary>
        /// Backing value for EnableForm; EnableFormFunc copies it into the form's Enabled state.
        /// </summary>
        private bool enableForm = true;

        /// <summary>
        /// Latches to true through SendCommit; nothing in this form sets it back to false.
        /// </summary>
        private bool sendCommit;

        /// <summary>
        /// Static, so every MainForm instance shares one value. Device creation overwrites the
        /// initial text with the selected device's UniqueId, or with a generated string in
        /// simulated mode.
        /// </summary>
        private static string key = "CajaNueva";

        /// <summary>
        /// get/set static key
        /// </summary>
        public static string Key
        {
            get { return key; }
            set { key = value; }
        }
        /// <summary>
        /// Stays null when no device was created; every hardware call below checks for null first.
        /// </summary>
        private IDataFilter datafilter;

        /// <summary>
        /// Index returned by device creation; numDevices receives the enumerated device count
        /// through a ref parameter.
        /// </summary>
        private uint deviceId;
        private int numDevices; 
        private uint serialNum;


        /// <summary>
        /// Reused for each FPGA upload: UpdateFirmware clears it and refills it in the order .fpga,
        /// .fpga1, .fpga2.
        /// </summary>
        private List<string> firmwareUpdateFiles = new List<string>();
        private string niosFPGAFirmwarepathName="";
        /// <summary>
        /// Null when no device was selected, which makes MainForm_Load leave the slot and revision
        /// labels at their designer text.
        /// </summary>
        private IDeviceInfo devInfo;
        private uint slotNum;
        /// <summary>
        /// Product id of the selected device. ValidateFile uses it to choose the accepted .bin file
        /// name.
        /// </summary>
        private uint m_DeviceId;

        /// <summary>
        /// Main setup constructor
        /// </summary>
        public MainForm(uint argDeviceId)
        {
            // Takes a known device id, so no enumeration dialog is shown. Any failure in
            // HandleVesuviusCreation, including a failed registration, propagates out of the
            // constructor.
            InitializeComponent();
            numDevices = 0;
            deviceId = 0;
            deviceId = HandleVesuviusCreation(ref numDevices, argDeviceId);  
        }

        /// <summary>
        /// Main setup constructor
        /// </summary>
        public MainForm()
        {
            // Enumerates both driver families and may show a device-selection dialog. When no
            // hardware is found, or registration fails, the exception HandleNIDeviceCreation
            // throws ends construction.
            InitializeComponent();
            numDevices = 0;
            deviceId = 0;
            deviceId = HandleNIDeviceCreation(ref numDevices);
        }
        /// <summary>
        /// Handle NI device creation (Vesuvius or Krakatoa?)
        /// </summary>
        /// <param name="numPCIDevices"></param>
        /// <returns></returns>
        private uint HandleNIDeviceCreation(ref int numPCIDevices)
        {
            // Returns the selected device's index and fills devInfo, key, serialNum, slotNum,
            // m_DeviceId and Datafilter as side effects. It returns 0 when nothing was selected.
            uint id = 0;
            numPCIDevices = 0;
            int numVesuviusDevices = 0,numKrakatoaDevices = 0;
            try
            {
                // A HamConfig.xml flag decides between real hardware and simulated mode; a missing
                // file means hardware mode.
                bool useSimulatedData = ReadHamConfig();
                if (useSimulatedData == false)
                {
                    DriverWrapper_Vesuvius.WD_Vesuvius_RetType retValVesuvius;
                    retValVesuvius = DriverWrapper_Vesuvius.VesuviusDriverWrapper.WD_Vesuvius_EnumerateDevices(out numVesuviusDevices);
                    // numdevices = 0 shouldn't happen if no error, but just in case
                    if (retValVesuvius == DriverWrapper_Vesuvius.WD_Vesuvius_RetType.ERROR_NONE && (numVesuviusDevices > 0))
                    {
                        // Each family counts only when its enumeration succeeded with a positive
                        // count. For example, 1 device of one family and 2 of the other give 3 in
                        // total, and the second assignment overwrites the first with the sum.
                        numPCIDevices = numVesuviusDevices;
                    }

                    DriverConstants.WD_Driver_RetType retValKrakatoa;
                    retValKrakatoa = DriverWrapper_Krakatoa.KrakatoaDriverWrapper.WD_Driver_EnumerateDevices(out numKrakatoaDevices);
                    // numdevices = 0 shouldn't happen if no error, but just in case
                    if (retValKrakatoa == DriverConstants.WD_Driver_RetType.RET_NONE && (numKrakatoaDevices > 0))
                    {
                        numPCIDevices = numVesuviusDevices+numKrakatoaDevices;
                    }
                    // Throws only when both enumerations fail. If one succeeds with zero devices,
                    // numPCIDevices stays 0 and the method returns 0 without creating a filter.
                    if (retValVesuvius != DriverWrapper_Vesuvius.WD_Vesuvius_RetType.ERROR_NONE && retValKrakatoa != DriverConstants.WD_Driver_RetType.RET_NONE)
                    {
                        numPCIDevices = 0;  // just to make sure
                        MessageBox.Show(this, "No NI-VNA hardware detected. Hardware is needed in non-simulated mode. Closing Application.");
                        throw new Exception("No NI-VNA hardware detected. Hardware is needed in non-simulated mode.");
                    }

                    if (numPCIDevices > 0)
                    {
                        // determine which device to create
                        DeviceEnumeration devEnum = new DeviceEnumeration(numPCIDevices);
                        if (devEnum.NumAvailableDevice > 0)
                        {
                            if (devEnum.NumAvailableDevice > 1)
                            {
                                devEnum.ShowDialog();
                                id = (uint)devEnum.DeviceSelected;
                            }
                            else
                            {
                                id = (uint)devEnum.DeviceSelected;
                            }
                        }
                        devInfo = devEnum.GetDeviceSelected();
                        // Whichever branch ran above, the returned id is finally the Index of the
                        // device that GetDeviceSelected reports.
                        id = devInfo.Index;
                        key = devInfo.UniqueId.ToString();
                        serialNum = devInfo.SerialNumber;
                        slotNum = devInfo.GeographicalAddress;
                        m_DeviceId = devInfo.DeviceId;
                        
                        // The product id picks the driver wrapper and data filter class; any other
                        // id throws VNAArgumentException with UnSupportedNIVNAProductId.
                        if (devInfo.DeviceId == VESUVIUS_DEVICEID)
                        {
                            RegisterVesuviusDevice(id);
                        }
                        else if (devInfo.DeviceId == KRAKATOA_DEVICEID)
                        {
                            // Registration must succeed before the DataFilter is built. A
                            // non-RET_NONE result shows a message and throws, ending construction.
                            DriverConstants.WD_Driver_RetType retVal = DriverWrapper_Krakatoa.KrakatoaDriverWrapper.WD_Driver_RegisterDevice(devInfo.Index);
                            if (retVal != DriverConstants.WD_Driver_RetType.RET_NONE)
                            {
                                MessageBox.Show(this, "Cannot register NI-VNA 5632 device.  Possibly in use. Closing application.");
                                throw new Exception("Cannot register NI-VNA 5632 device.  Possibly in use. Closing application.");
                            }
                            Datafilter = new DataFilter(id);
                        }
                        else
                        {
                            throw new VNAArgumentException(ExceptionEnum.UnSupportedNIVNAProductId, "unknown product id", "productid");
                        }
                    }
                }
                else // simulate mode
                {
                    // No hardware is touched in simulated mode: id stays 0, Datafilter stays null,
                    // and only key is set.
                    numPCIDevices = 0;  // just to make sure
                    Random rand = new Random();
                    uint randNum = (uint)rand.Next(); // random # between 0 and 0x7FFFFFFF
                    // The key joins a random non-negative integer with the current short time
                    // text. Colons are then replaced, so a time like hh:mm becomes hh_mm inside
                    // the key.
                    key = "NIVNA" + randNum + DateTime.Now.ToShortTimeString();
                    key = key.Replace(":", "_");
                }
           }
           catch (VNASystemException)
           {
               // Both handlers rethrow unchanged, so every failure here reaches the constructor's
               // caller.
               throw;
           }
           catch (Exception)
           {
                throw;
           }
            return id;
        }

        /// <summary>
        /// An HamConfig file can contain a boolean element called 
        /// useSimulatedData
        /// </summary>
        /// <returns></returns>
        private bool ReadHamConfig()  
        {
            // Returns the first useSimulatedData element's boolean value, or false when the file
            // or element is absent.
            bool useSimulatedData = false;
            string xmlPath = "";

            string hamConfigLocation = Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            // The folder text ends in a backslash, so the LastIndexOf below finds that trailing
            // separator and pos is never -1 here.
            hamConfigLocation = hamConfigLocation + "\\National Instruments\\NI-VNA\\";

            int pos = hamConfigLocation.LastIndexOf("\\");
            if (pos != -1)
            {
                // Strips the trailing backslash before appending the relative path to
                // HamConfig.xml.
                string dependentPath = hamConfigLocation.Remove(pos, hamConfigLocation.Length-pos);
                xmlPath = dependentPath + "\\Dependencies\\Serialization\\HamConfig.xml";
            }
            if (File.Exists(xmlPath))
            {
                using (XmlTextReader textReader = new XmlTextReader(xmlPath))
                {
                    // Turns off resolution of external resources such as DTDs and entities
                    // referenced by the file.
                    textReader.XmlResolver = null;
                    // ReadToFollowing stops at the first element with this name anywhere in the
                    // document. ReadElementContentAsBoolean accepts xs:boolean text such as true,
                    // false, 1 or 0 and throws on anything else.
                    if (textReader.ReadToFollowing("useSimulatedData"))
                    {
                        // allow trailing and leading spaces
                        useSimulatedData = textReader.ReadElementContentAsBoolean();
                    }
                }
            }
            return useSimulatedData;
            
        }

        /// <summary>
        /// handle Vesuvius creation
        /// </summary>
        /// <param name="numPCIDevices"></param>
        /// <returns></returns>
        private uint HandleVesuviusCreation(ref int numPCIDevices)
        {
            uint id = 0;
            return id;
        }
        private uint HandleVesuviusCreation(ref int numPCIDevices, uint devId)
        {
            uint id = 0;
            // The enumeration count goes into numPCIDevices; the device itself is then read
            // directly by the supplied id.
            DriverWrapper_Vesuvius.VesuviusDriverWrapper.WD_Vesuvius_EnumerateDevices(out numPCIDevices);
            devInfo = DeviceEnumeration.ReadDevice(devId, true);
            id = devInfo.Index;
            key = devInfo.UniqueId.ToString();
            serialNum = devInfo.SerialNumber;
            slotNum = devInfo.GeographicalAddress;
            m_DeviceId = devInfo.DeviceId;
            // RegisterVesuviusDevice reads devInfo, so devInfo must be assigned before this call,
            // as it is above.
            RegisterVesuviusDevice(id);
          return id;
        }

        private void RegisterVesuviusDevice(uint id)
        {
            //registerdevice
            DriverWrapper_Vesuvius.WD_Vesuvius_RetType retVal = DriverWrapper_Vesuvius.VesuviusDriverWrapper.WD_Vesuvius_RegisterDevice(devInfo.Index);
            if (retVal != DriverWrapper_Vesuvius.WD_Vesuvius_RetType.ERROR_NONE)
            {
                MessageBox.Show(this, "Cannot register NI-VNA 5630 device.  Possibly in use. Closing application.");
                throw new Exception("Cannot register NI-VNA 5630 device.  Possibly in use. Closing application.");
            }

            // The Vesuvius-specific filter takes the place of DataFilter; later code sees only
            // IDataFilter.
            Datafilter = new DataFilter_Vesuvius(id);
        }

        private void HandleVesuviusCreation()
        {

        }

        /// <summary>
        /// get/set data filter in this form. This allows the form to wrap the driver dll
        /// and give it to another form.
        /// </summary>
        public IDataFilter Datafilter
        {
            get { return datafilter; }
            set { datafilter = value; }
        }

        private void updateFpgaBtn_Click(object sender, EventArgs e)
        {
            try
            {
                // Set before DisplayWarningMessage and HandleRecall, because both branch on
                // firmwareType.
                firmwareType = MTEnum.FirmwareType.FPGA;

                DialogResult retVal = DisplayWarningMessage();
                if (retVal == DialogResult.OK)
                {
                    pathName = "";
                    // The user's pick only fixes the folder. ValidateFilesNeededForFirmwareUpgrade
                    // then requires exactly three .fpga-type files there and reassigns pathName,
                    // fpgaFile and optionFile; the short-circuit skips validation when the dialog
                    // was cancelled.
                    bool result = GetPathName("Updating FPGA", "(FPGA Files)(*.fpga)|*.fpga", ref pathName);
                    // validate XXX.fpga
                    result = result && ValidateFilesNeededForFirmwareUpgrade();

                    if (result == true)
                    {
                        // Create a delegate to HandleRecall
                        HandleRecallDelegateHandler myDelegate = new HandleRecallDelegateHandler(HandleRecall);

                        // Start an asynchronous thread to execute the delegate above.  
                        myDelegate.BeginInvoke(null, null);
                    }
                }
            }
            catch (VNAArgumentException vnaArgExcpt)
            {
                // Only NotAllowed argument errors are shown; other VNAArgumentException codes and
                // any other exception end the click silently.
                if (vnaArgExcpt.ErrorCode == ExceptionEnum.NotAllowed)
                {
                    MessageBox.Show(this, vnaArgExcpt.Message, "Not Allowed", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            catch(VNASystemException vnaSysExcpt)
            {
                MessageBox.Show(this, vnaSysExcpt.Message);
            }
            catch (Exception)
            {

            }
        }

        private void updateFirmwareBtn_Click(object sender, EventArgs e)
        {
            try
            {
                firmwareType = MTEnum.FirmwareType.NIOS;

                DialogResult retVal = DisplayWarningMessage();
                if (retVal == DialogResult.OK)
                {
                    pathName = "";
                    // A single .bin is enough here. The device-specific file-name check happens
                    // later in HandleRecall through ValidateFile.
                    bool result = GetPathName("Updating Firmware", "(Firmware Files)(*.bin)|*.bin", ref pathName);
                    if (result == true)
                    {
                        // Create a delegate to HandleRecall
                        HandleRecallDelegateHandler myDelegate = new HandleRecallDelegateHandler(HandleRecall);

                        // Start an asynchronous thread to execute the delegate above.  
                        myDelegate.BeginInvoke(null, null);
                    }
                }
            }
            catch (VNAArgumentException vnaArgExcpt)
            {
                if (vnaArgExcpt.ErrorCode == ExceptionEnum.NotAllowed)
                {
                    MessageBox.Show(this, vnaArgExcpt.Message, "Not Allowed", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            catch (VNASystemException vnaSysExcpt)
            {
                MessageBox.Show(this, vnaSysExcpt.Message);
            }
            catch (Exception)
            {

            }
        }

        private void ShowUnsuccesfullFirmwareUpgrade(string infoStr)
        {
            MessageBox.Show(this, infoStr, "Firmware Update Unsuccessful!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        private void ShowSuccesfullFirmwareUpgrade(string infoStr)
        {
            MessageBox.Show(this, infoStr, "Firmware Update Completed.", MessageBoxButtons.OK, MessageBoxIcon.Information);

        }

        //Display Progress Bar with Marquee animation
        internal delegate void ShowProgressDelegateHandler();
        /// <summary>
        /// Created and shown by ShowProgressBar on a pool thread. HandleRecall reads and closes it
        /// from its own thread, so it is null until ShowProgressBar has run.
        /// </summary>
        MarqueProgress progressDlg;
        private void ShowProgressBar()
        {
            try
            {
                // The title follows firmwareType and the text comes from recallMsg, so
                // HandleRecall sets recallMsg before starting this.
                string strTitle = "Updating Firmware";
                if(firmwareType == MTEnum.FirmwareType.FPGA)
                {
                    strTitle = "Updating FPGA";
                }

                progressDlg = new MarqueProgress(recallMsg, strTitle);
                progressDlg.SetPercentage(100);
                // ShowDialog blocks this pool thread until HandleRecall calls CloseForm.
                progressDlg.ShowDialog();
            }
            catch (Exception excpt)
            {
                WriteErrorToEventLog("Exception caught in SystemUtility() of upgrading firmware.", excpt);
            }
        }

        private bool ValidateFile(string strFileNamewithFullPath)
        {
            // Accepts a path only when it contains the file name for the current m_DeviceId,
            // ignoring case; any other device id rejects every path. For example, a path ending in
            // Krakatoa_CFI_Flash.bin passes for the Krakatoa id, while the Vesuvius name fails for
            // it.
            string sFilterName = "krakatoa_cfi_flash.bin";
            string vFilterName = "Vesuvius_cfi_flash.bin";

            if((m_DeviceId == KRAKATOA_DEVICEID && strFileNamewithFullPath.IndexOf(sFilterName, StringComparison.OrdinalIgnoreCase) != -1)
              || (m_DeviceId == VESUVIUS_DEVICEID && strFileNamewithFullPath.IndexOf(vFilterName,StringComparison.OrdinalIgnoreCase) !=-1))
            {
                return true;
            }
            return false;
        }

        private void HandleRecall()
        {
            try
            {
                // Runs on a worker thread. The EnableForm setter marshals to the UI thread, so the
                // form stays disabled for the whole upload.
                EnableForm = false;
                MTEnum.UpdateFirmwareStatus updateStatus = MTEnum.UpdateFirmwareStatus.Started;
                ShowProgressDelegateHandler myDelegateShowProg = new ShowProgressDelegateHandler(ShowProgressBar);
                if (firmwareType == MTEnum.FirmwareType.NIOS)
                {
                    // recallMsg must be set before the progress delegate starts, because
                    // ShowProgressBar reads it.
                    recallMsg = "Updating Firmware...";
                }
                else
                {
                    recallMsg = "Updating FPGA...";
                }
                // show progress bar while uploading the file.
                myDelegateShowProg.BeginInvoke(null, null);
                // Gives the progress thread time to create progressDlg before this thread touches
                // it below.
                Thread.Sleep(500);
                if (firmwareType == MTEnum.FirmwareType.NIOS)
                {
                    if (ValidateFile(pathName))
                    {
                        //Update the NIOS file
                        UpdateFirmware(pathName, firmwareType);
                    }
                    else
                    {
                        // cant use MessageBox with CenterScreen as progress bar is displaying with Topmost flag
                        progressDlg.TopMost = false;
                        // The early return below still runs the finally block, which sets
                        // SendCommit and re-enables the form.
                        MessageBox.Show("Incorrect bin file. Please select a bin file that is appropriate for this device", "Firmware update failed!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        if (firmwareType == MTEnum.FirmwareType.NIOS)
                        {
                            if (progressDlg.Visible)
                            {
                                progressDlg.CloseForm();
                            }

                            EnableForm = true;
                        }
                        return;
                    }
                }
                else
                {
                    // Uses the three files chosen by ValidateFilesNeededForFirmwareUpgrade, in the
                    // order .fpga, .fpga1, .fpga2.
                    UpdateFirmware(pathName, fpgaFile, optionFile, firmwareType);
                }
                SendCommit = true;
                Thread.Sleep(500); // Wait for updated status

                // Blocks until the data filter's status leaves Started. A failure inside
                // UpdateFirmware has already set it to Fail.
                updateStatus = GetLastUpdateFirmwareStatus();
                if (updateStatus == MTEnum.UpdateFirmwareStatus.Fail)
                {
                    if (firmwareType == MTEnum.FirmwareType.NIOS)
                    {
                        if (InvokeRequired)
                        {
                            // The result message boxes use DefaultDesktopOnly and are shown
                            // through Invoke on the UI thread when called from this worker thread.
                            Invoke(new MethodInvoker(ShowUnsuccesfulNIOSUpgrade));
                        }
                        else
                        {
                            ShowUnsuccesfulNIOSUpgrade();
                        }
                    }
                    else
                    {
                        if (InvokeRequired)
                        {
                            Invoke(new MethodInvoker(ShowUnsuccesfulFPGAUpgrade));
                        }
                        else
                        {
                            ShowUnsuccesfulFPGAUpgrade();
                        }
                    }
                }
                else
                {
                    if (firmwareType == MTEnum.FirmwareType.NIOS)
                    {
                        if (InvokeRequired)
                        {
                            Invoke(new MethodInvoker(ShowSuccesfulNIOSUpgrade));
                        }
                        else
                        {
                            ShowSuccesfulNIOSUpgrade();
                        }
                    }
                    else
                    {
                        if (InvokeRequired)
                        {
                            Invoke(new MethodInvoker(ShowSuccesfulFPGAUpgrade));
                        }
                        else
                        {
                            ShowSuccesfulFPGAUpgrade();
                        }
                    }
                }
                if (progressDlg.Visible)
                {
                    progressDlg.CloseForm();
                }

            }
            catch (VNASystemException vnaSysExcpt)
            {
                // A VNASystemException is shown and rethrown on this worker thread without closing
                // the progress dialog; other exceptions close the dialog and are passed to the
                // logging stub.
                MessageBox.Show(this, vnaSysExcpt.Message);
                throw vnaSysExcpt;
            }
            catch (Exception excpt)
            {
                if (progressDlg.Visible)
                {
                    progressDlg.CloseForm();
                }
                WriteErrorToEventLog("Error in HandleRecall of upgrading firmware.", excpt);
            }
            finally
            {
                // Runs on every exit, including the rejected-file return, so the form is always
                // re-enabled.
                SendCommit = true;
                EnableForm = true;
            }
        }

        private void ShowSuccesfulFPGAUpgrade()
        {
            
            MessageBox.Show("Updating FPGA Successful.  Please cycle the power. Update will take affect after a power cycle", "Firmware Update", MessageBoxButtons.OK, MessageBoxIcon.Information,
                MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
        }

        private void ShowSuccesfulNIOSUpgrade()
        {
            
            MessageBox.Show("Updating NIOS Successful.  Please cycle the power. Update will take affect after a power cycle", "Firmware Update", MessageBoxButtons.OK, MessageBoxIcon.Information,
                MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
        }

        private void ShowUnsuccesfulFPGAUpgrade()
        {
            MessageBox.Show("Updating FPGA Unsuccessful!. Please try again", "Firmware Update", MessageBoxButtons.OK, MessageBoxIcon.Information,
                MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);

        }

        private void ShowUnsuccesfulNIOSUpgrade()
        {
            MessageBox.Show("Updating NIOS Unsuccessful!. Please try again", "Firmware Update", MessageBoxButtons.OK, MessageBoxIcon.Information,
                MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
        }

        internal delegate void HandleRecallDelegateHandler();

        private string DefaultData
        {
            // Base folder comes from Constants; DataPath appends a Data subfolder to it.
            get { return Constants.AnritsuVNAPath; }
        }

        private string DataPath
        {
            get { return DefaultData+"\\Data"; }
        }
        /// <summary>
        /// Used to enable/disable form's input. This is useful when communicating long running commands
        /// </summary>
        public bool EnableForm
        {
            get
            {
                return enableForm;
            }
            set
            {
                // The field is updated first, so EnableFormFunc reads the new value whether it
                // runs directly or through Invoke.
                enableForm = value;

                if (InvokeRequired)
                {
                    // Invoke is synchronous, so the form's Enabled state has changed before the
                    // setter returns to the worker thread.
                    Invoke(new MethodInvoker(EnableFormFunc));
                }
                else
                {
                    EnableFormFunc();
                }
            }
        }

        private void EnableFormFunc()
        {
            Enabled = enableForm;
            Invalidate();
        }

        /// <summary>
        /// The pathName parameter hides the field. Callers pass the field by ref, so the selection
        /// lands in the field.
        /// </summary>
        private bool GetPathName(string title, string filterStr, ref string pathName)
        {
            bool result = true;
            try
            {
                recallDialog.Title = title;
                // Each dialog opens in the executable's folder, and RestoreDirectory puts the
                // process's current directory back after the dialog closes.
                recallDialog.InitialDirectory = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
                recallDialog.FileName = "";
                recallDialog.Filter = filterStr;
                recallDialog.FilterIndex = 2;
                recallDialog.RestoreDirectory = true;
                DialogResult dlgResult = recallDialog.ShowDialog();
                if (dlgResult == DialogResult.OK)
                {
                    pathName = recallDialog.FileName;
                }
                else
                {
                    // Cancelling returns false. If an exception is caught, true is still returned
                    // and pathName keeps the value the caller set before the call.
                    result = false;
                }
            }
            catch (Exception excpt)
            {
                WriteErrorToEventLog("Error in recalling.", excpt);
            }

            return result;
        }

        private bool ValidateFilesNeededForFirmwareUpgrade()
        {
            bool result = false;

            string strDir = Path.GetDirectoryName(pathName);
            // Scans the folder of the chosen file, not only the chosen file. Any extension
            // containing the text fpga counts, for example .fpga, .fpga1 or .fpgaX.
            string[] fileList = Directory.GetFiles(strDir);
            List<string> fpgaFileList = new List<string>();

            // step 1 pickup files with fpga extensions.  Make sure there are in fact 3 such files.
            foreach (string file in fileList)
            {
                string fileEndDesignator = Path.GetExtension(file);

                if (fileEndDesignator.Contains("fpga") == true)
                {
                    fpgaFileList.Add(file);
                }
            }
            // File not selected correctly
            {
            
                // Exactly three matching files are required; fewer or more show a message and
                // return false.
                if (fpgaFileList.Count < 3)
                    {
                        MessageBox.Show(this, "Missing files.  Require three files with .fpga extensions.  Please try again.", "Missing Files", MessageBoxButtons.OK);
                    }
                    else if (fpgaFileList.Count > 3)
                    {
                        MessageBox.Show(this, "Too many files with .fpgaxxx extensions.  Require three .fpga extensions.  Please try again.", "Too Many Files", MessageBoxButtons.OK);
                    }
                    else
                    {
                        bool found1 = false;
                        bool found2 = false;
                        bool found3 = false;

                        // Step 2.  Make sure we have 3 different extensions: fpga, fpga1, and fpga2.
                        foreach (string file in fpgaFileList)
                        {
                            string fileEndDesignator = Path.GetExtension(file);

                            // Exact extension matches assign the three roles. For example, a.fpga,
                            // a.fpga1 and a.fpga2 pass, but a.fpga, a.fpga1 and a.fpgaX leave
                            // found3 false and are rejected.
                            if (fileEndDesignator.CompareTo(".fpga") == 0)
                            {
                                found1 = true;
                                // pathName is replaced with the .fpga file found here, which can
                                // differ from the file the user clicked.
                                pathName = file;
                            }
                            else if (fileEndDesignator.CompareTo(".fpga1") == 0)
                            {
                                found2 = true;
                                fpgaFile = file;
                            }
                            else if (fileEndDesignator.CompareTo(".fpga2") == 0)
                            {
                                found3 = true;
                                optionFile = file;
                            }
                        }  

                        // Step 3: Validate proper files found.
                        if ((found1 != true) || (found3 != true) || (found2 != true) )
                        {
                            MessageBox.Show(this, "Invalid files found.  Please try again with the appropriate files.", "Invalid Files", MessageBoxButtons.OK);
                        }
                        else
                        {
                            result = true; // All good...
                        }

                    }

            }
            return result;
        }

        private DialogResult DisplayWarningMessage()
        {
            // Only an OK answer lets the button handlers continue; Cancel or closing the box stops
            // the upload.
            DialogResult retVal = DialogResult.Cancel;

            string messageStr = "";
            if (firmwareType == MTEnum.FirmwareType.NIOS)
            {
                messageStr = "Upgrading Firmware.  Please do not cycle the power "  + Environment.NewLine +
                              "or close this application during this process.";
                retVal = MessageBox.Show(messageStr, "Upgrading Firmware", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
            }
            else
            {   
                messageStr = "Upgrading FPGA.  Please ensure that the appropriate files are present and" + Environment.NewLine +
                            "do not cycle the power or close the application during this process.";
                retVal = MessageBox.Show(messageStr, "Upgrading FPGA", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
            }
            return retVal;
  
        }

        internal MTEnum.FirmwareType FirmwareType
        {
            get { return firmwareType;  }
            set
            {
                firmwareType = value;
            }
        }

        internal List<string> FirmwareUpdateFiles
        {
            get { return firmwareUpdateFiles;  }
            set 
            {
                firmwareUpdateFiles = value;
                
            }
        }
        public void UpdateFirmware(string firmwarePath, string fpgaPath, string optionPath, MTEnum.FirmwareType type)
        {

            try
            {
                // All three files must exist. Otherwise the local catch turns the thrown
                // VNASystemException into a Fail status instead of letting it escape.
                if (File.Exists(firmwarePath) && File.Exists(fpgaPath) && File.Exists(optionPath))
                {
                    if (Datafilter != null)
                   {  
                       // Started is set before the upload call, so GetLastUpdateFirmwareStatus
                       // polls until the filter moves it on.
                       Datafilter.FirmwareUpgradeStatus = MTEnum.UpdateFirmwareStatus.Started;                      
                       firmwareUpdateFiles.Clear();
                       firmwareUpdateFiles.Add(firmwarePath);
                       firmwareUpdateFiles.Add(fpgaPath);
                       firmwareUpdateFiles.Add(optionPath);
                       // The list and the firmware type are kept on the form, and the type is
                       // passed to the filter as its uint value.
                       FirmwareType = type;
                       Datafilter.UpdateFirmware(firmwareUpdateFiles, (uint)type);
                   }

                }
                else
                {
                    throw new VNASystemException(ExceptionEnum.InvalidFile, "File does not exist.", "Invalid File.");
                }
            }
            catch (Exception excpt)
            {
                WriteErrorToEventLog("Exception caught in UpdateNIOSFirmware.", excpt);
                // Any exception from the filter ends here as well, so a failed upload appears only
                // as a Fail status.
                if (Datafilter != null)
                {
                    Datafilter.FirmwareUpgradeStatus = MTEnum.UpdateFirmwareStatus.Fail;
                }
            }
        }


        internal string NiosFPGAFirmwarePathname
        {
            get { return niosFPGAFirmwarepathName; }
            set
            {
                niosFPGAFirmwarepathName = value;
            }
        }

        public void UpdateFirmware(string pathname, MTEnum.FirmwareType type)
        {
            try
            {
                // Same flow as the three-file overload, but with a single path handed straight to
                // the filter.
                if (File.Exists(pathname))
                {
                    if (Datafilter != null)
                    {
                        Datafilter.FirmwareUpgradeStatus = MTEnum.UpdateFirmwareStatus.Started;
                        Datafilter.UpdateFirmware(pathname, (uint)type);
                    }
                }
                else
                {
                    throw new VNASystemException(ExceptionEnum.InvalidFile, "File does not exist.", "Invalid File.");
                }

            }
            catch (Exception excpt)
            {
                WriteErrorToEventLog("Exception caught in UpdateNIOSFirmware.", excpt);
                if (Datafilter != null)
                {
                    Datafilter.FirmwareUpgradeStatus = MTEnum.UpdateFirmwareStatus.Fail;
                }
            }
        }

        public MTEnum.UpdateFirmwareStatus GetLastUpdateFirmwareStatus()
        {
            // When there is no data filter, Completed is returned, so the caller reports success.
            MTEnum.UpdateFirmwareStatus status = MTEnum.UpdateFirmwareStatus.Completed;
            
            if (IsSimulationMode)
            {
                Thread.Sleep(1200);
                return MTEnum.UpdateFirmwareStatus.Completed;
            }
            
            if (Datafilter != null)
            {
                status = Datafilter.FirmwareUpgradeStatus;

                // Polls every 20 ms with no time limit, so the calling thread waits until the
                // filter reports something other than Started.
                while (status == MTEnum.UpdateFirmwareStatus.Started)
                {
                    Thread.Sleep(20);

                    status = Datafilter.FirmwareUpgradeStatus;
                }
                return status;
            }
            return status;
        }

        /// <summary>
        /// Reserved for writing an informational message to the Event Viewer application log; does nothing.
        /// </summary>
        /// <param name="s"></param>
        protected void WriteInfoToEventLog(string s)
        {
        }

        /// <summary>
        /// Reserved for writing an informational message to the Event Viewer application log; does nothing.
        /// </summary>
        /// <param name="ex"></param>
        protected void WriteInfoToEventLog(Exception ex)
        {
        }

        /// <summary>
        /// Reserved for writing an informational message to the Event Viewer application log; does nothing.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="ex"></param>
        protected void WriteInfoToEventLog(string s, Exception ex)
        {
        }


        /// <summary>
        /// Reserved for writing an error message to the Event Viewer application log; does nothing.
        /// </summary>
        /// <param name="s"></param>
        protected void WriteErrorToEventLog(string s)
        {
        }

        /// <summary>
        /// Reserved for writing an error message to the Event Viewer application log; does nothing.
        /// </summary>
        /// <param name="ex"></param>
        protected void WriteErrorToEventLog(Exception ex)
        {
        }

        /// <summary>
        /// Reserved for writing an error message to the Event Viewer application log; does nothing.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="ex"></param>
        protected void WriteErrorToEventLog(string s, Exception ex)
        {
        }

        /// <summary>
        /// Reserved for writing an informational message to the service log; does nothing.
        /// </summary>
        /// <param name="s"></param>
        protected void WriteInfoToServiceLog(string s)
        {
        }

        /// <summary>
        /// Reserved for writing an informational message to the service log; does nothing.
        /// </summary>
        /// <param name="ex"></param>
        protected void WriteInfoToServiceLog(Exception ex)
        {
        }

        /// <summary>
        /// Reserved for writing an informational message to the service log; does nothing.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="ex"></param>
        protected void WriteInfoToServiceLog(string s, Exception ex)
        {
        }


        /// <summary>
        /// Reserved for writing an error message to the service log; does nothing.
        /// </summary>
        /// <param name="s"></param>
        protected void WriteErrorToServiceLog(string s)
        {
        }

        /// <summary>
        /// Reserved for writing an error message to the service log; does nothing.
        /// </summary>
        /// <param name="ex"></param>
        protected void WriteErrorToServiceLog(Exception ex)
        {
        }

        /// <summary>
        /// Reserved for writing an error message to the service log; does nothing.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="ex"></param>
        protected void WriteErrorToServiceLog(string s, Exception ex)
        {
        }
        
        [DefaultValue(false)]
        protected bool SendCommit
        {
            get { return sendCommit; }
            set 
            {
                // Assigning false is ignored; once true, the value stays true for the life of the
                // form.
                if (value == true)
                {
                    sendCommit = true;
                }
            }
        }

        private bool IsSimulationMode
        {
            get
            { return false; }
        }

        /// <summary>
        /// DataFilter unregister. Can't unregister in Dispose.
        /// </summary>
        private bool UnregisterDevice()
        {
            // Returns true when there is no filter to unregister. ShutdownApp ignores the result.
            bool result = true;
            if (Datafilter != null)
            {
                result = Datafilter.UnregisterDevice();
            }
            return result;
        }

        private void ShutdownApp()
        {
            UnregisterDevice();
        }

        private void exitBtn_Click(object sender, EventArgs e)
        {
            // Unregisters before Close so the driver releases the device while the form still
            // exists.
            ShutdownApp();
            Close();
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
         
            // The open-file dialog is created here, so GetPathName depends on Load having run.
            recallDialog = new OpenFileDialog();

            if (devInfo != null)
            {
                slotNumVal.Text = devInfo.GeographicalAddress.ToString();
                string fpgaVersion = "";
                string fmVersion = "";
                // Both revisions are decoded with the phase letter included; see
                // ConvertVesuviusVersion for the bit layout.
                ConvertVesuviusVersion(ref fpgaVersion, devInfo.FPGARev,true);
                ConvertVesuviusVersion(ref fmVersion, devInfo.FirmwareRev, true);
                fpgaRevVal.Text = fpgaVersion;
                fmRevVal.Text = fmVersion;
            }
            // Subscribed here rather than in InitializeComponent, so only a loaded form
            // unregisters on close.
            this.FormClosing += new FormClosingEventHandler(MainForm_FormClosing);
       
        }

        void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only user-initiated closes unregister; other close reasons skip ShutdownApp.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                ShutdownApp();
            }
        }

        private void ConvertVesuviusVersion(ref string niosVer, uint verName, bool includePhase)
        {
            // Bits 31-24 give major, 23-20 minor, 19-16 vbuild, 15-14 phase and 9-0 build; bits
            // 13-10 are ignored. For example, 0x0312C005 gives major 3, minor 1, vbuild 2, phase 3
            // and build 5.
            uint vmajor = (verName & 0xFF000000) >> 24;
            uint vminor = (verName & 0x00F00000) >> 20;
            uint vbuild = (verName & 0x000F0000) >> 16;
            uint phase = (verName & 0xC000) >> 14;
            uint build = (verName & 0x3FF);
            char ph;
            switch (phase)
            {
                case 0:
                    ph = 'd';
                    break;
                case 1:
                    ph = 'a';
                    break;
                case 2:
                    ph = 'b';
                    break;
                case 3:
                    ph = 'f';
                    break;
                // phase has only two bits, so the four cases cover every value it can take.
                default:
                    ph = 'd';  // have to assign this to something....can only handle a, b, d or f
                    break;
            }
            if (includePhase)
            {
                // For the example above this yields "3.1.2f5".
                niosVer = vmajor + "." + vminor + "." + vbuild + ph + build;
            }
            else
            {
                // Without the phase, minor is dropped and vbuild and build are joined with no
                // separator, so the same example gives "3.25".
                niosVer = vmajor + "." + vbuild + build;
            }
        }

    }
}
