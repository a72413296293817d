// Stand-in for the NI-VNA 5632 (Krakatoa) half of NI-VNA's DriverWrapper driver DLL, not the real driver.
// The boards behind it come from KRAKATOA_BOARDS (none when unset); each takes the adler32 of an image,
// then the NIOS firmware or FPGA image, which it checks against it, then the FPGA options.
using System;
using System.Collections.Generic;
using DriverWrapper.DriverConstants;

namespace DriverWrapper.DriverWrapper_Krakatoa
{
    public static class KrakatoaDriverWrapper
    {
        // the messages that DataFilter sends (MTEnum.MessageType)
        private const uint ISR_UPDATE_NIOS_FIRMWARE = 0x17, ISR_UPDATE_FPGA_OPTIONS = 0x19, ISR_UPDATE_FPGA = 0x26, ISR_SCRATCH_8_INT_CONFIG = 0x34;

        // firmware 3.0.1b40 and FPGA 4.2.0f500 on board 0, one build more on each next board
        private static readonly StandInBoards boards = new StandInBoards("NI-VNA 5632", "KRAKATOA_BOARDS", 0, 30191, 10, 0x01C3D000, 0x03018028, 0x0420C1F4);

        public static WD_Driver_RetType WD_Driver_EnumerateDevices(out int numDevices)
        {
            return boards.Enumerate(out numDevices);
        }

        public static WD_Driver_RetType WD_Driver_GetDeviceInfo(uint index, out uint deviceId, out uint slot, out uint serialNumber, out uint uniqueId, out uint firmwareRev, out uint fpgaRev, out bool free)
        {
            return boards.GetDeviceInfo(index, out deviceId, out slot, out serialNumber, out uniqueId, out firmwareRev, out fpgaRev, out free);
        }

        public static WD_Driver_RetType WD_Driver_RegisterDevice(uint index)
        {
            return boards.Register(index, true);
        }

        public static WD_Driver_RetType WD_Driver_UnRegisterDevice(uint index)
        {
            return boards.Register(index, false);
        }

        public static WD_Driver_RetType WD_Driver_Read_Byte(uint index, WD_Driver_Request_Mode mode, uint address, ref byte data)
        {
            return boards.ReadByte(index, address, ref data);
        }

        public static WD_Driver_RetType WD_Driver_Write_Byte(uint index, WD_Driver_Request_Mode mode, uint address, ref byte data)
        {
            return boards.WriteByte(index, address, data);
        }

        public static WD_Driver_RetType WD_Driver_Send_MsgData(uint command, uint message, uint index, byte[] data, int offset, uint count)
        {
            StandInBoard board = boards.Open(index);
            if (board == null)
            {
                return WD_Driver_RetType.ERROR_NOT_REGISTERED;
            }
            if (message == ISR_SCRATCH_8_INT_CONFIG)
            {
                board.ExpectedChecksum = BitConverter.ToUInt32(data, offset);
                return WD_Driver_RetType.SUCCESS;
            }
            board.Received = new List<byte>(new ArraySegment<byte>(data, offset, (int)count));
            if (message == ISR_UPDATE_NIOS_FIRMWARE || message == ISR_UPDATE_FPGA)
            {
                board.Report(message == ISR_UPDATE_FPGA ? "FPGA" : "firmware", (int)count, board.ExpectedChecksum);
            }
            else if (message == ISR_UPDATE_FPGA_OPTIONS)
            {
                board.ReportOptions();
            }
            return WD_Driver_RetType.SUCCESS;
        }
    }
}
