/*
 * Drives firmware and FPGA updates for one Krakatoa device, chosen by the index given to the
 * constructor, through the static Krakatoa driver wrapper. An update reads the whole image file
 * into memory and computes its Adler-32 checksum. It sends the 4-byte checksum as one config
 * message, then the image as a second one. The FPGA path first runs the firmware update and then
 * also sends a 128-byte option file. Single-byte register reads and writes walk consecutive
 * addresses under a per-instance lock, the firmwareUpdateStatus field records progress, and the
 * members that report "Not applicable to Krakatoa" throw on every call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DriverWrapper_Krakatoa = DriverWrapper.DriverWrapper_Krakatoa;
using DriverConstants = DriverWrapper.DriverConstants;


namespace JalreRo
{
    class DataFilter : IDataFilter
    {
        /// <summary>
        /// Index passed as the device argument to every driver wrapper call in this class.
        /// </summary>
        uint DeviceIdx;
        /// <summary>
        /// Lock shared by USBRead and USBWrite, so that a multi-byte register transfer on this
        /// instance is not interleaved with another one.
        /// </summary>
        object accessLock;

        public object AccessLock
        {
            get
            {
                // The constructor already creates the lock, so this branch runs only if the field
                // has become null; otherwise the same object is returned each time.
                if (accessLock == null)
                {
                    accessLock = new object();
                }
                return accessLock;
            }
        }

        public DataFilter(uint idx)
        {
            accessLock = new object();
            this.DeviceIdx = idx;
            HDevice = IntPtr.Zero;
            // FirmwareUpgradeStatus therefore reports Started even before any update has been
            // called.
            firmwareUpdateStatus = MTEnum.UpdateFirmwareStatus.Started;
        }
        IntPtr hDevice;

        IntPtr HDevice
        {
            get
            {
                // Reading the handle while it is zero calls ConnectToMobius; when that reports
                // failure the handle is set back to zero, so a zero handle is returned rather than
                // an exception.
                if (hDevice == IntPtr.Zero)
                {
                    if (!ConnectToMobius())
                    {
                        hDevice = IntPtr.Zero;
                    }
                }
                return hDevice;
            }

            set
            {
                hDevice = value;
            }
        }


        bool ConnectToMobius()
        {
            return true;
        }

        /// <summary>
        /// Reads one byte from the BUSY register. Any non-zero value means busy, and a failed read
        /// also yields false, the same result as idle.
        /// </summary>
        public bool Busy()
        {
            byte[] Data = new byte[1];
            if (USBRead(HDevice, MTEnum.RegRamType.BUSY, ref Data, 1))
            {
                if (Data[0] != 0) return true; else return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// This method and every member down to WriteFirmwareData throw an Exception with the same
        /// message on each call; the Krakatoa update path sends its data through WriteMsgData
        /// instead.
        /// </summary>
        bool WriteSettingData(ref byte[] Data, ref int NumberOfBytes)
        {
            throw new Exception("Not applicable to Krakatoa");
        }
        
        public bool WaitFlag()
        {
            throw new Exception("Not applicable to Krakatoa");
        }
        public bool BulkTransferInProgress()
        {
            throw new Exception("Not applicable to Krakatoa");
        }

        public bool WriteBufferFull(byte val)
        {
            throw new Exception("Not applicable to Krakatoa");            
        }
        public bool WriteWaitFlag(byte val)
        {
            throw new Exception("Not applicable to Krakatoa");            
        }

        bool PrepareForFirmwareUpgrade()
        {
            throw new Exception("Not applicable to Krakatoa");            
        }
        bool PrepareForFPGAUpgrade()
        {
            throw new Exception("Not applicable to Krakatoa");
        }
        bool PrepareFirmwareSendData()
        {
            throw new Exception("Not applicable to Krakatoa");
        }
        bool PrepareFirmwareStopData()
        {
            throw new Exception("Not applicable to Krakatoa");
        }

        public bool WriteFirmwareData(ref byte[] Data, int offset, ref int NumberOfBytes )
        {
            throw new Exception("Not applicable to Krakatoa");
        }
        /// <summary>
        /// Progress of the latest update. The update methods set it to Started when they begin and
        /// to Fail or Completed when they end, and the public property can overwrite it at any
        /// time.
        /// </summary>
        MTEnum.UpdateFirmwareStatus firmwareUpdateStatus;
        public MTEnum.UpdateFirmwareStatus FirmwareUpgradeStatus
        {
            get
            {
                return firmwareUpdateStatus;
            }
            set
            {
                firmwareUpdateStatus = value;
            }
        }
       
        /// <summary>
        /// Implementation of Adlr32 checksum algorithm for Nios firmeware 
        /// checksum verification
        /// </summary>
        private UInt32 adler32(ref byte[] data, int len)
        {

            // 65521 is the Adler-32 modulus, the largest prime below 65536. Reducing after every
            // byte keeps s1 and s2 below it, so their sums cannot overflow 32 bits.
            UInt32 BASE = 65521;
            UInt32 s1 = 1;
            UInt32 s2 = 0;
            // Only the first len bytes are summed; with len 0 the loop is skipped and the result
            // is 1.
            for (int i = 0; i < len; i++)
            {
                /* Process "len" Bytes */
                s1 = (s1 + (data[i])) % BASE;
                s2 = (s2 + s1) % BASE;
            }
            // s2 fills the high 16 bits and s1 the low 16 bits. For bytes {1, 2}, s1 runs 2 then 4
            // and s2 runs 2 then 6, giving 0x00060004.
            return s2 << 16 | s1;
        }

        /// <summary>
        /// The firmware update runs first with updateStatus false, so on success the status stays
        /// Started until this method records the final result. If the firmware update fails, this
        /// method returns at once and Fail is already recorded.
        /// </summary>
        bool UpdateFPGA(string firmwarePath, string fpgaPath, string optionPath)
        {
            bool status = true;
            //update nios firmware
            status = UpdateFirmware(firmwarePath, false);
            if (!status)
                return status;
            // Both files are opened before any reading, and a failing open throws out of this
            // method.
            System.IO.FileStream file = new System.IO.FileStream(fpgaPath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            System.IO.FileStream optionFile = new System.IO.FileStream(optionPath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            byte[] stringArr = new byte[file.Length];
            byte[] optionArr = new byte[optionFile.Length];
            byte[] sendData = new byte[4];
            UInt32 retValue = 0;
            int outNumOfByteswritten = 4;
            // i counts the bytes still to read and index is where the next read lands. Read may
            // return fewer bytes than asked, so the loop repeats until i reaches zero.
            int i = (int)file.Length;
            int index = 0;
            try
            {
                while (i > 0)
                {
                    int numByteread = file.Read(stringArr, index, i);
                    if (numByteread < 0)
                    {
                        firmwareUpdateStatus = MTEnum.UpdateFirmwareStatus.Fail;
                        throw new EndOfStreamException();
                    }
                    else
                    {
                        i -= numByteread;
                        index += numByteread;
                    }
                }
            }
            catch (System.Exception)
            {
                status = false;
                firmwareUpdateStatus = MTEnum.UpdateFirmwareStatus.Fail;
                file.Close();
                optionFile.Close();
                return false;
            }

            i = (int)optionFile.Length;
            // The option file must be exactly 128 bytes; any other length fails the update before
            // anything is sent to the device.
            if (optionFile.Length != 128)
            {
                firmwareUpdateStatus = MTEnum.UpdateFirmwareStatus.Fail;
                file.Close();
                optionFile.Close();
                return false;
            }
            index = 0;
            try
            {
                while (i > 0)
                {
                    int numByteread = optionFile.Read(optionArr, index, i);
                    if (numByteread < 0)
                    {
                        firmwareUpdateStatus = MTEnum.UpdateFirmwareStatus.Fail;
                        throw new EndOfStreamException();
                    }
                    else
                    {
                        i -= numByteread;
                        index += numByteread;
                    }
                }
            }
            catch (System.Exception)
            {
                status = false;
                firmwareUpdateStatus = MTEnum.UpdateFirmwareStatus.Fail;
                optionFile.Close();
                file.Close();
                return false;
            }
            
            i = (int)file.Length;
            // The checksum covers the whole FPGA image read above.
            retValue = adler32(ref stringArr, i);
            // The checksum is split into little-endian bytes, so 0x00060004 is sent as 04 00 06
            // 00.
            sendData[0] = (byte)(retValue & 0xFF);
            sendData[1] = (byte)((retValue >> 8) & 0xFF);
            sendData[2] = (byte)((retValue >> 16) & 0xFF);
            sendData[3] = (byte)((retValue >> 24) & 0xFF);


            outNumOfByteswritten = 4;
            // The checksum message goes first, and && skips the image message if it fails. The
            // option message below is only sent when both of these succeeded.
            status = WriteMsgData(MTEnum.CommandType.CONFIG, MTEnum.MessageType.ISR_SCRATCH_8_INT_CONFIG, ref sendData, ref outNumOfByteswritten)
                && WriteMsgData(MTEnum.CommandType.CONFIG, MTEnum.MessageType.ISR_UPDATE_FPGA, ref stringArr, ref i);
            i = (int)optionFile.Length;
            status = status && WriteMsgData(MTEnum.CommandType.CONFIG, MTEnum.MessageType.ISR_UPDATE_FPGA_OPTIONS, ref optionArr, ref i);


            file.Close();
            optionFile.Close();
            // Both files are closed before the outcome is recorded, so the status covers the whole
            // firmware, FPGA and option sequence.
            firmwareUpdateStatus = status ? MTEnum.UpdateFirmwareStatus.Completed : MTEnum.UpdateFirmwareStatus.Fail;
            return status;
        }

        /// <summary>
        /// For a single path only type 0 is handled, as a firmware update that records Completed on
        /// success. Any other type returns false without changing FirmwareUpgradeStatus.
        /// </summary>
        public bool UpdateFirmware(string pathName, uint type)
        {
            bool status=true;
            if(type == 0)
            {
                status = UpdateFirmware(pathName, true);
            }
            else
            {
                status = false;
            }
            return status;
        }

        /// <summary>
        /// Type 0 uses only the first path. Any other type reads three paths in the order firmware,
        /// FPGA image, option file, and a shorter list makes the List indexer throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public bool UpdateFirmware(List<string> pathNames, uint type)
        {
            bool status = true;
            if (type == 0)
            {
                status = UpdateFirmware(pathNames[0], true);
            }
            else
            {
                status = UpdateFPGA(pathNames[0], pathNames[1], pathNames[2]);
            }
            return status;
        }

        /// <summary>
        /// updateStatus decides whether success is recorded as Completed; UpdateFPGA passes false
        /// so that it can set the final status itself. A failed read or send records Fail.
        /// </summary>
        bool UpdateFirmware(string pathName ,bool updateStatus)
        {
            bool status = true;
            firmwareUpdateStatus = MTEnum.UpdateFirmwareStatus.Started;
            System.IO.FileStream file = new System.IO.FileStream(pathName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            byte[] b = new byte[file.Length];
            byte[] sendData = new byte[4];
            UInt32 retValue = 0;
            int outNumOfByteswritten = 4;
            int i = (int)file.Length;
            int index = 0;
            try
            {
                while (i > 0)
                {
                    int numByteread = file.Read(b, index, i);
                    if (numByteread < 0)
                    {
                        firmwareUpdateStatus = MTEnum.UpdateFirmwareStatus.Fail;
                        throw new EndOfStreamException();
                    }
                    else
                    {
                        i -= numByteread;
                        index += numByteread;
                    }
                }
                
            }
            catch (System.Exception)
            {
                status = false;
                firmwareUpdateStatus = MTEnum.UpdateFirmwareStatus.Fail;
                file.Close();
                return false;
            }

            i = (int)file.Length;
            retValue = adler32(ref b, i);

            sendData[0] = (byte)(retValue & 0xFF);
            sendData[1] = (byte)((retValue >> 8) & 0xFF);
            sendData[2] = (byte)((retValue >> 16) & 0xFF);
            sendData[3] = (byte)((retValue >> 24) & 0xFF);
            
            outNumOfByteswritten = 4;
            // && skips the image message when the 4-byte checksum message fails, so the image is
            // only sent after its checksum.
            status = WriteMsgData(MTEnum.CommandType.CONFIG, MTEnum.MessageType.ISR_SCRATCH_8_INT_CONFIG, ref sendData, ref outNumOfByteswritten)
                && WriteMsgData(MTEnum.CommandType.CONFIG, MTEnum.MessageType.ISR_UPDATE_NIOS_FIRMWARE, ref b, ref i);
            file.Close();
            if (!status)
            {
                firmwareUpdateStatus = MTEnum.UpdateFirmwareStatus.Fail;
            }
            else if(updateStatus)
            {
                firmwareUpdateStatus = MTEnum.UpdateFirmwareStatus.Completed;
            }

            

            return status;
        }

        /// <summary>
        /// Writes Data[0] to Address, Data[1] to Address+1 and so on, one driver call per byte,
        /// while holding the lock. It stops at the first failing byte and returns false; with
        /// numBytes 0 nothing is written and the result is also false.
        /// </summary>
        bool USBWrite(IntPtr HDevice, byte myRequest, MTEnum.RegRamType Address, ref byte[] Data, ref int numBytes)
        {
            bool status = false;
            int j;
            lock(AccessLock)
            {
                for (j = 0; j < numBytes; j++)
                {
                    if (DriverWrapper_Krakatoa.KrakatoaDriverWrapper.WD_Driver_Write_Byte(DeviceIdx, DriverConstants.WD_Driver_Request_Mode.MODE_KON_8_USERREG_8, (uint)(Address + j), ref Data[j]) == DriverConstants.WD_Driver_RetType.SUCCESS)
                    {
                        status = true;
                    }
                    else
                    {
                        status = false;
                        break;
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Reads into Data[0..numBytes-1] from consecutive addresses, one byte per call, while
        /// holding the same lock as USBWrite. It stops at the first failure, and returns false for
        /// numBytes 0.
        /// </summary>
        bool USBRead(IntPtr HDevice, MTEnum.RegRamType Address, ref byte[] Data, int numBytes)
        {
            bool status = false;
            int j;
            lock(AccessLock)
            {
                for (j = 0; j < numBytes; j++)
                {
                    if (DriverWrapper_Krakatoa.KrakatoaDriverWrapper.WD_Driver_Read_Byte(DeviceIdx, DriverConstants.WD_Driver_Request_Mode.MODE_KON_8_USERREG_8, (uint)(Address + j), ref Data[j]) == DriverConstants.WD_Driver_RetType.SUCCESS)
                    {
                        status = true;
                    }
                    else
                    {
                        status = false;
                        break;
                    }
                }
            }
            return status;
        }


        /// <summary>
        /// Sends the first NumberOfBytes bytes of Data, starting at offset 0, as one message whose
        /// command and message id are cast to uint. The result is true only when the driver returns
        /// SUCCESS, and NumberOfBytes is left unchanged.
        /// </summary>
        public bool WriteMsgData(MTEnum.CommandType Command, MTEnum.MessageType MsgId, ref byte[] Data, ref int NumberOfBytes)
        {
            bool status = false;
            
                if (DriverWrapper_Krakatoa.KrakatoaDriverWrapper.WD_Driver_Send_MsgData((uint)Command, (uint)MsgId, DeviceIdx, Data, 0, (uint)NumberOfBytes) == DriverConstants.WD_Driver_RetType.SUCCESS)
                {
                    status = true;
                }
                else
                {
                    status = false;
                }
            
            return status;
        }

        /// <summary>
        /// Returns false for any driver result other than SUCCESS.
        /// </summary>
        public bool UnregisterDevice()
        {
            bool status = true;
            DriverConstants.WD_Driver_RetType returnValue = DriverWrapper_Krakatoa.KrakatoaDriverWrapper.WD_Driver_UnRegisterDevice(DeviceIdx);

            if(returnValue != DriverConstants.WD_Driver_RetType.SUCCESS)
            {
                status = false;
            }
            return status;
        }
    }
}
