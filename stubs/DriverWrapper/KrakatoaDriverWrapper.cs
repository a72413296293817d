// Stand-in for the NI-VNA 5632 (Krakatoa) half of NI-VNA's DriverWrapper driver DLL, not the real driver.
// The boards behind it come from KRAKATOA_BOARDS (none when unset).
using DriverWrapper.DriverConstants;

namespace DriverWrapper.DriverWrapper_Krakatoa
{
    public static class KrakatoaDriverWrapper
    {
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
            board.Received.AddRange(new System.ArraySegment<byte>(data, offset, (int)count));
            return WD_Driver_RetType.SUCCESS;
        }
    }
}
