/*
 * Drives firmware and FPGA updates for one Vesuvius device through the static Vesuvius driver
 * wrapper, combining single-byte register access with bulk data sends addressed by the device
 * index. An update reads the whole image into memory and calls WriteBufferFull(0) and
 * WriteWaitFlag(1). It then writes a prepare request to the command status address and waits until
 * register 0x1E1 and BUSY read non-zero. Next it sends an 8-byte header of length and Adler-32
 * checksum, then the image in chunks of at most 512 bytes, each after a send-data request and
 * polling of the wait, busy and bulk-transfer registers. A stop request ends the transfer, and the
 * FPGA path, which runs the firmware update first, finishes by sending the 128-byte option file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DriverWrapper_Vesuvius = DriverWrapper.DriverWrapper_Vesuvius;


namespace JalreRo
{
    class DataFilter_Vesuvius : IDataFilter
    {
        /// <summary>
        /// Index passed as the device argument to every driver wrapper call in this class.
        /// </summary>
        uint DeviceIdx;
        /// <summary>
        /// Lock shared by USBRead and USBWrite, so that multi-byte register transfers on this
        /// instance do not interleave.
        /// </summary>
        object accessLock;

        public object AccessLock
        {
            get
            {
                // The constructor already creates the lock, so this branch runs only if the field
                // has become null.
                if (accessLock == null)
                {
                    accessLock = new object();
                }
                return accessLock;
            }
        }

        public DataFilter_Vesuvius(uint idx)
        {
            accessLock = new object();
            this.DeviceIdx = idx;            
            // FirmwareUpgradeStatus therefore reports Started even before any update has been
            // called.
            firmwareUpdateStatus = MTEnum.UpdateFirmwareStatus.Started;
        }

        /// <summary>
        /// Reads one byte from the BUSY address. Non-zero means busy, and a failed read also
        /// returns false, so the wait loops in the update methods end on a read failure as well.
        /// </summary>
        public bool Busy()
        {
            byte[] Data = new byte[1];
            if (USBRead((ushort)MTEnum.RegRamType.BUSY, ref Data, 1))
            {
                if (Data[0] != 0) return true; else return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Sends all NumberOfBytes bytes of Data from offset 0 in one bulk call; the update methods
        /// use it for their 8-byte header.
        /// </summary>
        bool WriteSettingData(ref byte[] Data, ref int NumberOfBytes)
        {
            bool status;
            if(DriverWrapper_Vesuvius.VesuviusDriverWrapper.WD_Vesuvius_Send_Data(DeviceIdx, Data, 0, (uint)NumberOfBytes)== DriverWrapper_Vesuvius.WD_Vesuvius_RetType.SUCCESS)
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
        /// Reads register 0x1E1, the same register that WriteWaitFlag writes and that WaitUntilSet
        /// polls during update setup. Non-zero gives true, and zero or a failed read gives false.
        /// </summary>
        public bool WaitFlag()
        {
            byte[] Data = new byte[1];
            if (USBRead(0x1E1, ref Data, 1))
            {
                if (Data[0] != 0) return true; else return false;
            }
            else
            {
                return false;
            }
        }
       

        /// <summary>
        /// myRequest is cast straight to the driver request mode, so callers pass a mode value as a
        /// byte: the flag writers pass MODE_KON_8_USERREG_8 and the prepare requests pass
        /// MODE_STA_8. The method stops at the first failing byte and returns false for numBytes 0.
        /// </summary>
        bool USBWrite(byte myRequest, ushort Address, ref byte[] Data, ref int numBytes)
        {
            bool status = false;
            int j;
            lock (AccessLock)
            {
                for (j = 0; j < numBytes; j++)
                {
                    if (DriverWrapper_Vesuvius.VesuviusDriverWrapper.WD_Vesuvius_Write_Byte(DeviceIdx, (DriverWrapper_Vesuvius.WD_Vesuvius_Request_Mode)myRequest, (uint)(Address + j), ref Data[j]) == DriverWrapper_Vesuvius.WD_Vesuvius_RetType.SUCCESS)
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
        /// Always reads in MODE_KON_8_USERREG_8 from consecutive addresses, one byte per call while
        /// holding the lock. It stops at the first failure and returns false for numBytes 0.
        /// </summary>
        bool USBRead( ushort Address, ref byte[] Data, int numBytes)
        {
            bool status = false;
            int j;
            lock (AccessLock)
            {
                for (j = 0; j < numBytes; j++)
                {
                    if (DriverWrapper_Vesuvius.VesuviusDriverWrapper.WD_Vesuvius_Read_Byte(DeviceIdx, DriverWrapper_Vesuvius.WD_Vesuvius_Request_Mode.MODE_KON_8_USERREG_8, (uint)(Address + j), ref Data[j]) == DriverWrapper_Vesuvius.WD_Vesuvius_RetType.SUCCESS)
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

        // Waits for the board to set the flag register; false when the register can't be read.
        bool WaitUntilSet(ushort register)
        {
            byte[] Data = new byte[1];
            // The register is read again with no delay between reads, so the loop only ends on a
            // non-zero byte or a failed read.
            while (USBRead(register, ref Data, 1))
            {
                if (Data[0] != 0) return true;
            }
            return false;
        }

        /// <summary>
        /// Reads one byte at address 0x64; the update loops spin on this after each chunk until it
        /// reads zero or the read fails.
        /// </summary>
        public bool BulkTransferInProgress()
        {
            byte[] Data = new byte[1];
            if (USBRead(0x64, ref Data, 1))
            {
                if (Data[0] != 0) return true; else return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Writes val to register 0x1E0; the updates call it with 0 before requesting update mode.
        /// </summary>
        public bool WriteBufferFull(byte val)
        {
            int NumberOfBytes = 1;
            byte[] barr = new byte[NumberOfBytes];
            barr[0] = val;
            bool status = USBWrite((byte)DriverWrapper_Vesuvius.WD_Vesuvius_Request_Mode.MODE_KON_8_USERREG_8, 0x1E0, ref barr, ref NumberOfBytes);
            return status;
        }

        /// <summary>
        /// Writes val to register 0x1E1, which WaitFlag reads back; the updates set it to 1 before
        /// requesting update mode.
        /// </summary>
        public bool WriteWaitFlag(byte val)
        {
            int NumberOfBytes = 1;
            byte[] barr = new byte[NumberOfBytes];
            barr[0] = val;
            bool status = USBWrite((byte)DriverWrapper_Vesuvius.WD_Vesuvius_Request_Mode.MODE_KON_8_USERREG_8, 0x1E1, ref barr, ref NumberOfBytes);
            return status;
        }

        /// <summary>
        /// All four prepare methods write a single request code byte to the CMD_STATUS address in
        /// MODE_STA_8; only the code differs between them.
        /// </summary>
        bool PrepareForFirmwareUpgrade()
        {
            int NumberOfBytes = 1;
            Byte[] outDataBlock = new Byte[NumberOfBytes];
            outDataBlock[0] = (byte)MTEnum.PrepareDevice.REQ_PREPARE_FIRMWARE_UPDATE;
            bool status = USBWrite((byte)MTEnum.Mode.MODE_STA_8, (ushort)MTEnum.SystemStatus.CMD_STATUS, ref outDataBlock, ref NumberOfBytes);          
            return status;
        }
        bool PrepareForFPGAUpgrade()
        {
            int NumberOfBytes = 1;
            Byte[] outDataBlock = new Byte[NumberOfBytes];
            outDataBlock[0] = (byte)MTEnum.PrepareDevice.REQ_PREPARE_FPGA_UPDATE;
            bool status = USBWrite((byte)MTEnum.Mode.MODE_STA_8, (ushort)MTEnum.SystemStatus.CMD_STATUS, ref outDataBlock, ref NumberOfBytes);
            return status;
        }
        bool PrepareFirmwareSendData()
        {
            int NumberOfBytes = 1;
            Byte[] outDataBlock = new Byte[NumberOfBytes];
            outDataBlock[0] = (byte)MTEnum.PrepareDevice.REQ_PREPARE_UPDATE_SEND_DATA;
            bool status = USBWrite((byte)MTEnum.Mode.MODE_STA_8, (ushort)MTEnum.SystemStatus.CMD_STATUS, ref outDataBlock, ref NumberOfBytes);
            return status;
        }

        bool PrepareFirmwareStopData()
        {
            int NumberOfBytes = 1;
            Byte[] outDataBlock = new Byte[NumberOfBytes];
            outDataBlock[0] = (byte)MTEnum.PrepareDevice.REQ_PREPARE_UPDATE_STOP_SEND_DATA;
            bool status = USBWrite((byte)MTEnum.Mode.MODE_STA_8, (ushort)MTEnum.SystemStatus.CMD_STATUS, ref outDataBlock, ref NumberOfBytes);
            return status;
        }

        /// <summary>
        /// For a single path only type 0 is handled, as a firmware update that records Completed on
        /// success. Any other type returns false without changing the status.
        /// </summary>
        public bool UpdateFirmware(string pathName, uint type)
        {
            bool status = true;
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
        /// Type 0 uses only the first path. Any other type reads firmware, FPGA image and option
        /// paths in that order, and a list shorter than three makes the indexer throw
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
        /// The firmware update runs first with updateStatus false, so the status stays Started on
        /// success until this method sets the final result. A firmware failure returns immediately
        /// with Fail already recorded.
        /// </summary>
        bool UpdateFPGA(string firmwarePath, string fpgaPath, string optionPath)
        {
            bool status = true;
            //update nios firmware
            status = UpdateFirmware(firmwarePath, false);
            if (!status)
                return status;
            System.IO.FileStream file = new System.IO.FileStream(fpgaPath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            System.IO.FileStream optionFile = new System.IO.FileStream(optionPath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            // Upper bound of one data chunk; it is passed by ref to WriteFirmwareData, which
            // leaves it unchanged.
            int MaxNumberOfbytes = 512;
            byte[] stringArr = new byte[file.Length];
            byte[] optionArr = new byte[optionFile.Length];
            // Header layout: bytes 0-3 hold the image length and bytes 4-7 hold the checksum, each
            // little-endian.
            byte[] sendControlData = new byte[8];
            UInt32 retValue = 0;
            int outNumOfByteswritten = 8;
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
            // The option file must be exactly 128 bytes, and that fixed length is sent unchanged
            // after the image.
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
            // Setup order: clear 0x1E0, set 0x1E1 to 1, then request FPGA update mode. The code
            // then waits until both 0x1E1 and BUSY read non-zero, and a failed read of either
            // aborts with Fail.
            WriteBufferFull(0);
            WriteWaitFlag(1);
            PrepareForFPGAUpgrade();
            i = (int)file.Length;
            index = 0;
            if (!WaitUntilSet(0x1E1) || !WaitUntilSet((ushort)MTEnum.RegRamType.BUSY))
            {
                file.Close();
                optionFile.Close();
                firmwareUpdateStatus = MTEnum.UpdateFirmwareStatus.Fail;
                return false;
            }

            retValue = adler32(ref stringArr, i);
            // Example: a 1300-byte image, 0x514, gives length bytes 14 05 00 00.
            sendControlData[0] = (byte)(i & 0xFF);
            sendControlData[1] = (byte)((i >> 8) & 0xFF);
            sendControlData[2] = (byte)((i >> 16) & 0xFF);
            sendControlData[3] = (byte)((i >> 24) & 0xFF);
            sendControlData[4] = (byte)(retValue & 0xFF);
            sendControlData[5] = (byte)((retValue >> 8) & 0xFF);
            sendControlData[6] = (byte)((retValue >> 16) & 0xFF);
            sendControlData[7] = (byte)((retValue >> 24) & 0xFF);
            outNumOfByteswritten = 8;
            // The header result gates the chunk loop, so if the header fails no image data is sent
            // and the index check below reports Fail.
            bool sent = WriteSettingData(ref sendControlData, ref outNumOfByteswritten);

            while (sent && i > 0)
            {
                while (WaitFlag() == true) ;
                while (Busy() == true) ;
                // Each chunk waits for the wait flag and BUSY to read zero and is preceded by a
                // send-data request. The chunk is still sent when that request fails, but the
                // combined result is then false and the loop stops.
                sent = PrepareFirmwareSendData();
                // For 1300 bytes the chunks are 512, 512 and 276. A remainder of exactly 512 takes
                // the else branch and also brings i to zero.
                if (i < MaxNumberOfbytes)
                {
                    sent = WriteFirmwareData(ref stringArr, index, ref i) && sent;
                    index += i;
                    i = 0;
                }
                else
                {
                    sent = WriteFirmwareData(ref stringArr, index, ref MaxNumberOfbytes) && sent;
                    i -= MaxNumberOfbytes;
                    index += MaxNumberOfbytes;
                }
                while (BulkTransferInProgress()) ;
            }
            // index must equal the file length, so a loop that stopped early because a send failed
            // is reported as Fail.
            if (!sent || index != file.Length)
            {
                file.Close();
                optionFile.Close();
                firmwareUpdateStatus = MTEnum.UpdateFirmwareStatus.Fail;
                return false;
            }
            // The stop request's result is not checked on its own here; it is combined with the
            // option send below.
            status = PrepareFirmwareStopData();
            file.Close();
            optionFile.Close();
            // The option data goes out in one 128-byte send after the stop request, and the code
            // then waits for the bulk, busy and wait registers to clear before recording the
            // outcome.
            i = 128;

            status = WriteFirmwareData(ref optionArr, 0, ref i) && status;

            while (BulkTransferInProgress()) ;
            while (Busy() == true) ;
            while (WaitFlag() == true) ;
            firmwareUpdateStatus = status ? MTEnum.UpdateFirmwareStatus.Completed : MTEnum.UpdateFirmwareStatus.Fail;
            return status;            
        }


        /// <summary>
        /// updateStatus decides whether success is recorded as Completed, and UpdateFPGA passes
        /// false. Failures after the file opens record Fail.
        /// </summary>
        bool UpdateFirmware(string pathName,bool updateStatus)
        {
            bool status = true;
            firmwareUpdateStatus = MTEnum.UpdateFirmwareStatus.Started;
            System.IO.FileStream file = new System.IO.FileStream(pathName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            int MaxNumberOfbytes = 512;
            byte[] b = new byte[file.Length];
            byte[] sendControlData = new byte[8];
            UInt32 retValue = 0;
            int outNumOfByteswritten = 8;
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
            // Same setup handshake as the FPGA path, but the prepare request asks for firmware
            // update mode.
            WriteBufferFull(0);
            WriteWaitFlag(1);
            PrepareForFirmwareUpgrade();
            i = (int)file.Length;
            index = 0;
            if (!WaitUntilSet(0x1E1) || !WaitUntilSet((ushort)MTEnum.RegRamType.BUSY))
            {
                file.Close();
                firmwareUpdateStatus = MTEnum.UpdateFirmwareStatus.Fail;
                return false;
            }

            // The checksum covers the whole image, and i still holds the image length for the
            // header.
            retValue = adler32(ref b, i);
            sendControlData[0] = (byte)(i & 0xFF);
            sendControlData[1] = (byte)((i >> 8) & 0xFF);
            sendControlData[2] = (byte)((i >> 16) & 0xFF);
            sendControlData[3] = (byte)((i >> 24) & 0xFF);
            sendControlData[4] = (byte)(retValue & 0xFF);
            sendControlData[5] = (byte)((retValue >> 8) & 0xFF);
            sendControlData[6] = (byte)((retValue >> 16) & 0xFF);
            sendControlData[7] = (byte)((retValue >> 24) & 0xFF);
            outNumOfByteswritten = 8;
            bool sent = WriteSettingData(ref sendControlData, ref outNumOfByteswritten);
            
            // Chunking matches the FPGA path: at most 512 bytes per send, each after a send-data
            // request and with the wait and busy registers clear.
            while (sent && i > 0)
            {
                while (WaitFlag() == true) ;
                while (Busy() == true) ;
                sent = PrepareFirmwareSendData();
                if (i < MaxNumberOfbytes)
                {
                    sent = WriteFirmwareData(ref b, index, ref i) && sent;
                    index += i;
                    i = 0;
                }
                else
                {
                    sent = WriteFirmwareData(ref b, index, ref MaxNumberOfbytes) && sent;
                    i -= MaxNumberOfbytes;
                    index += MaxNumberOfbytes;
                }
                while (BulkTransferInProgress());
            }  
            // An index short of the file length means the loop stopped on a failed send.
            if(!sent || index!=file.Length)
            {
                file.Close();
                firmwareUpdateStatus = MTEnum.UpdateFirmwareStatus.Fail;
                return false;
            }
            // After the stop request the code waits for the wait flag and BUSY to clear before
            // closing the file and recording the result.
            status = PrepareFirmwareStopData();           
            while (WaitFlag() == true) ;
            while (Busy() == true) ;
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
        /// Sends NumberOfBytes bytes of Data starting at offset in one driver call; the update
        /// loops advance offset by the chunk size after each call.
        /// </summary>
        public bool WriteFirmwareData(ref byte[] Data, int offset, ref int NumberOfBytes)
        {
            bool status;
            if (DriverWrapper_Vesuvius.VesuviusDriverWrapper.WD_Vesuvius_Send_Data(DeviceIdx, Data, offset, (uint)NumberOfBytes) == DriverWrapper_Vesuvius.WD_Vesuvius_RetType.SUCCESS)
            {
                status = true;
            }
            else
            {
                status = false;
            }
            return status;
        }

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

            // 65521 is the Adler-32 modulus, the largest prime below 65536; reducing after each
            // byte keeps both sums within 32 bits.
            UInt32 BASE = 65521;
            UInt32 s1 = 1;
            UInt32 s2 = 0;
            for (int i = 0; i < len; i++)
            {
                /* Process "len" Bytes */
                s1 = (s1 + (data[i])) % BASE;
                s2 = (s2 + s1) % BASE;
            }
            // s2 fills the high 16 bits and s1 the low 16 bits. For bytes {1, 2} the result is
            // 0x00060004, and for len 0 it is 1.
            return s2 << 16 | s1;
        }
       

        /// <summary>
        /// Returns false for any driver result other than SUCCESS.
        /// </summary>
        public bool UnregisterDevice()
        {
            bool status = true;
            DriverWrapper_Vesuvius.WD_Vesuvius_RetType returnValue = DriverWrapper_Vesuvius.VesuviusDriverWrapper.WD_Vesuvius_UnRegisterDevice(DeviceIdx);

            if (returnValue != DriverWrapper_Vesuvius.WD_Vesuvius_RetType.SUCCESS)
            {
                status = false;
            }
            return status;
        }
    }
}
