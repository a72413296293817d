// Stand-in for the NI-VNA 5630 (Vesuvius) half of NI-VNA's DriverWrapper driver DLL, not the real driver.
// The boards behind it come from VESUVIUS_BOARDS (one when unset).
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
            return (WD_Vesuvius_RetType)boards.WriteByte(index, address, data);
        }

        public static WD_Vesuvius_RetType WD_Vesuvius_Send_Data(uint index, byte[] data, int offset, uint count)
        {
            StandInBoard board = boards.Open(index);
            if (board == null)
            {
                return WD_Vesuvius_RetType.ERROR_NOT_REGISTERED;
            }
            board.Received.AddRange(new System.ArraySegment<byte>(data, offset, (int)count));
            return WD_Vesuvius_RetType.SUCCESS;
        }
    }
}
