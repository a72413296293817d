// Stand-in for NI-VNA's DriverWrapper driver DLL, not the real driver: its return codes and request modes.
namespace DriverWrapper.DriverConstants
{
    public enum WD_Driver_RetType
    {
        SUCCESS = 0,
        RET_NONE = 0,
        ERROR_NO_DEVICE,
        ERROR_IN_USE,
        ERROR_NOT_REGISTERED
    }

    public enum WD_Driver_Request_Mode
    {
        MODE_KON_8_USERREG_8 = 0
    }
}
