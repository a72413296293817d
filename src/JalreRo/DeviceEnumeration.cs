/*
 * Queries the 5630 and 5632 drivers, reads each enumerated device, and lists only those reported
 * free in a list box. availableDevices is filled in step with the list rows, so a row index is
 * also an index into availableDevices. The OK button copies the chosen row into deviceSelected,
 * which GetDeviceSelected uses to return that device's details.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DriverWrapper_Krakatoa = DriverWrapper.DriverWrapper_Krakatoa;
using DriverWrapper_Vesuvius = DriverWrapper.DriverWrapper_Vesuvius;

namespace JalreRo
{
    /// <summary>
    /// Reads every NI-VNA 5630 and 5632 device and lets the user choose which free one to open.
    /// </summary>
    public class DeviceEnumeration : System.Windows.Forms.Form
    {
        /// <summary>
        /// Holds only free devices, in the same order as the deviceListBox rows: entry i describes
        /// row i.
        /// </summary>
        private List<IDeviceInfo> availableDevices;
        /// <summary>
        /// Stays 0 until OK is clicked with a row selected, so it points at the first free device
        /// if the selection is never changed.
        /// </summary>
        private int deviceSelected;

        public DeviceEnumeration(int numDevices)
        {
            InitializeComponent();
            // numDevices only sets the initial capacity; the list grows past it if the drivers
            // report more free devices.
            availableDevices = new List<IDeviceInfo>(numDevices);
            int numVesuviusDevices, numKrakatoaDevices;
            DriverWrapper_Vesuvius.VesuviusDriverWrapper.WD_Vesuvius_EnumerateDevices(out numVesuviusDevices);
            // Vesuvius devices are added first, so with two free 5630s and one free 5632, the 5632
            // ends up at index 2.
            for (uint i = 0; i < numVesuviusDevices; i++)
            {
                AddIfAvailable(ReadDevice(i, true), "NI PXIe-5630");
            }
            DriverWrapper_Krakatoa.KrakatoaDriverWrapper.WD_Driver_EnumerateDevices(out numKrakatoaDevices);
            for (uint i = 0; i < numKrakatoaDevices; i++)
            {
                AddIfAvailable(ReadDevice(i, false), "NI PXIe-5632");
            }
            if (deviceListBox.Items.Count > 0)
            {
                // Preselects the first row so that pressing Enter, which triggers the OK button as
                // the AcceptButton, picks a device without a click.
                deviceListBox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Number of devices that are free to open
        /// </summary>
        public int NumAvailableDevice
        {
            get { return availableDevices.Count; }
        }

        /// <summary>
        /// Position of the chosen device among the available ones
        /// </summary>
        public int DeviceSelected
        {
            get { return deviceSelected; }
        }

        public IDeviceInfo GetDeviceSelected()
        {
            // Returns null when no device was free; otherwise it returns the entry at
            // deviceSelected.
            return availableDevices.Count > 0 ? availableDevices[deviceSelected] : null;
        }

        /// <summary>
        /// Reads the identity of a 5630 (Vesuvius) or 5632 (Krakatoa) device from its driver.
        /// </summary>
        internal static IDeviceInfo ReadDevice(uint index, bool vesuvius)
        {
            // Both drivers return the same set of out values, so one mapping serves either
            // product; the slot number becomes GeographicalAddress.
            DeviceInfo info = new DeviceInfo();
            uint deviceId, slot, serialNumber, uniqueId, firmwareRev, fpgaRev;
            bool free;
            if (vesuvius)
            {
                DriverWrapper_Vesuvius.VesuviusDriverWrapper.WD_Vesuvius_GetDeviceInfo(index, out deviceId, out slot, out serialNumber, out uniqueId, out firmwareRev, out fpgaRev, out free);
            }
            else
            {
                DriverWrapper_Krakatoa.KrakatoaDriverWrapper.WD_Driver_GetDeviceInfo(index, out deviceId, out slot, out serialNumber, out uniqueId, out firmwareRev, out fpgaRev, out free);
            }
            info.Index = index;
            info.DeviceId = deviceId;
            info.GeographicalAddress = slot;
            info.SerialNumber = serialNumber;
            info.UniqueId = uniqueId;
            info.FirmwareRev = firmwareRev;
            info.FPGARev = fpgaRev;
            info.Useable = free;
            return info;
        }

        private void AddIfAvailable(IDeviceInfo info, string product)
        {
            if (info.Useable)
            {
                availableDevices.Add(info);
                // The serial number is shown in hexadecimal, so 255 displays as FF.
                deviceListBox.Items.Add(product + "    PXIe Slot# " + info.GeographicalAddress + "    Serial# " + info.SerialNumber.ToString("X"));
            }
        }

        private void okBtn_Click(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when no row is selected, and in that case the earlier choice is
            // kept.
            if (deviceListBox.SelectedIndex >= 0)
            {
                deviceSelected = deviceListBox.SelectedIndex;
            }
        }

        #region Windows Form Designer generated code
        private System.Windows.Forms.Label selectLbl;
        private System.Windows.Forms.ListBox deviceListBox;
        private System.Windows.Forms.Button okBtn;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.selectLbl = new System.Windows.Forms.Label();
            this.deviceListBox = new System.Windows.Forms.ListBox();
            this.okBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // selectLbl
            // 
            this.selectLbl.AutoSize = true;
            this.selectLbl.Location = new System.Drawing.Point(12, 9);
            this.selectLbl.Name = "selectLbl";
            this.selectLbl.Size = new System.Drawing.Size(190, 13);
            this.selectLbl.TabIndex = 0;
            this.selectLbl.Text = "Select the NI-VNA device to open:";
            // 
            // deviceListBox
            // 
            this.deviceListBox.Location = new System.Drawing.Point(15, 30);
            this.deviceListBox.Name = "deviceListBox";
            this.deviceListBox.Size = new System.Drawing.Size(360, 95);
            this.deviceListBox.TabIndex = 1;
            // 
            // okBtn
            // 
            this.okBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okBtn.Location = new System.Drawing.Point(150, 135);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new System.Drawing.Size(90, 30);
            this.okBtn.TabIndex = 2;
            this.okBtn.Text = "OK";
            this.okBtn.UseVisualStyleBackColor = true;
            this.okBtn.Click += new System.EventHandler(this.okBtn_Click);
            // 
            // DeviceEnumeration
            // 
            this.AcceptButton = this.okBtn;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(390, 177);
            this.Controls.Add(this.okBtn);
            this.Controls.Add(this.deviceListBox);
            this.Controls.Add(this.selectLbl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DeviceEnumeration";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "NI-VNA Devices";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
