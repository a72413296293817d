// Stand-in for the NI-VNA 5630 (Vesuvius) half of NI-VNA's DriverWrapper driver DLL, not the real driver.
// The boards behind it come from VESUVIUS_BOARDS (one when unset); each does the board's part of an update:
// a prepare command raises busy, the 8-byte header (length, adler32) makes it ready, then it takes the
// 512-byte chunks, checks them at the stop command and, after an FPGA image, takes the 128-byte options.
using System;
using System.Collections.Generic;
using DriverWrapper.DriverConstants;

namespace DriverWrapper.DriverWrapper_Vesuvius
{
    public enum WD_Vesuvius_RetType
    {
        SUCCESS = WD_Driver_RetType.SUCCESS,
        ERROR_NONE = WD_Driver_RetType.RET_NONE,
        ERROR_NO_DEVICE = WD_Driver_RetType.ERROR_NO_DEVICE,
        ERROR_IN_USE = WD_Driver_RetType.ERROR_IN_USE,
        ERROR_NOT_REGISTERED = WD_Driver_RetType.ERROR_NOT_REGISTERED
    }

    public enum WD_Vesuvius_Request_Mode
    {
        MODE_KON_8_USERREG_8 = WD_Driver_Request_Mode.MODE_KON_8_USERREG_8
    }

    public static class VesuviusDriverWrapper
    {
        // the registers and commands that DataFilter_Vesuvius uses
        private const uint BULK_TRANSFER = 0x64, WAIT_FLAG = 0x1E1, CMD_STATUS = 0x1E2, BUSY = 0x1FF;
        private const byte PREPARE_FIRMWARE_UPDATE = 1, PREPARE_FPGA_UPDATE = 2, SEND_DATA = 3, STOP_SEND_DATA = 4;

        // firmware 1.4.2f120 and FPGA 2.1.0f300 on board 0, one build more on each next board
        private static readonly StandInBoards boards = new StandInBoards("NI-VNA 5630", "VESUVIUS_BOARDS", 1, 29909, 2, 0x01A2B000, 0x0142C078, 0x0210C12C);

        public static WD_Vesuvius_RetType WD_Vesuvius_EnumerateDevices(out int numDevices)
        {
            return (WD_Vesuvius_RetType)boards.Enumerate(out numDevices);
        }

        public static WD_Vesuvius_RetType WD_Vesuvius_GetDeviceInfo(uint index, out uint deviceId, out uint slot, out uint serialNumber, out uint uniqueId, out uint firmwareRev, out uint fpgaRev, out bool free)
        {
            return (WD_Vesuvius_RetType)boards.GetDeviceInfo(index, out deviceId, out slot, out serialNumber, out uniqueId, out firmwareRev, out fpgaRev, out free);
        }

        public static WD_Vesuvius_RetType WD_Vesuvius_RegisterDevice(uint index)
        {
            return (WD_Vesuvius_RetType)boards.Register(index, true);
        }

        public static WD_Vesuvius_RetType WD_Vesuvius_UnRegisterDevice(uint index)
        {
            return (WD_Vesuvius_RetType)boards.Register(index, false);
        }

        public static WD_Vesuvius_RetType WD_Vesuvius_Read_Byte(uint index, WD_Vesuvius_Request_Mode mode, uint address, ref byte data)
        {
            return (WD_Vesuvius_RetType)boards.ReadByte(index, address, ref data);
        }

        public static WD_Vesuvius_RetType WD_Vesuvius_Write_Byte(uint index, WD_Vesuvius_Request_Mode mode, uint address, ref byte data)
        {
            WD_Vesuvius_RetType retVal = (WD_Vesuvius_RetType)boards.WriteByte(index, address, data);
            if (retVal == WD_Vesuvius_RetType.SUCCESS && address == CMD_STATUS)
            {
                Command(boards.Open(index), data);
            }
            return retVal;
        }

        private static void Command(StandInBoard board, byte command)
        {
            switch (command)
            {
                case PREPARE_FIRMWARE_UPDATE:
                case PREPARE_FPGA_UPDATE:
                    board.Update = command == PREPARE_FIRMWARE_UPDATE ? "firmware" : "FPGA";
                    board.Expecting = "header";
                    board.Registers[BUSY] = 1;
                    break;
                case SEND_DATA:
                    board.Expecting = "chunk";
                    break;
                case STOP_SEND_DATA:
                    board.Report(board.Update, board.ExpectedLength, board.ExpectedChecksum);
                    board.Expecting = board.Update == "FPGA" ? "options" : null;
                    break;
            }
        }

        public static WD_Vesuvius_RetType WD_Vesuvius_Send_Data(uint index, byte[] data, int offset, uint count)
        {
            StandInBoard board = boards.Open(index);
            if (board == null)
            {
                return WD_Vesuvius_RetType.ERROR_NOT_REGISTERED;
            }
            if (board.Expecting == "header")
            {
                board.ExpectedLength = BitConverter.ToInt32(data, offset);
                board.ExpectedChecksum = BitConverter.ToUInt32(data, offset + 4);
                board.Received.Clear();
                board.Registers[WAIT_FLAG] = 0;
                board.Registers[BUSY] = 0;
            }
            else if (board.Expecting == "chunk")
            {
                board.Registers[BULK_TRANSFER] = 1;
                board.Received.AddRange(new ArraySegment<byte>(data, offset, (int)count));
                board.Registers[BULK_TRANSFER] = 0;
            }
            else if (board.Expecting == "options")
            {
                board.Received = new List<byte>(new ArraySegment<byte>(data, offset, (int)count));
                board.ReportOptions();
            }
            board.Expecting = null;
            return WD_Vesuvius_RetType.SUCCESS;
        }
    }
}
