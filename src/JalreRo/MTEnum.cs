/*
 * Groups command, message, register-address, status and firmware-type codes as enums nested in one
 * class, so callers write names such as MTEnum.MessageType.ISR_STOP_SWEEP. The message and
 * register enums give every member an explicit number. CommandType, UpdateFirmwareStatus and
 * FirmwareType count up from 0 implicitly.
 */
namespace JalreRo
{
    /// <summary>
    /// MTEnum declares no fields or methods of its own, only the nested enums below.
    /// </summary>
    public class MTEnum
    {
        /// <summary>
        /// EXEC is 0, CONFIG 1 and QUERY 2, so default(CommandType) is EXEC.
        /// </summary>
        public enum CommandType
        {
            EXEC,
            CONFIG,
            QUERY
        }
        /// <summary>
        /// The members are not in numeric order: 0x3A comes before 0x38, and 0x3B and 0x3C close
        /// the list. A new value therefore has to be checked against every existing member to avoid
        /// a duplicate, not just against the last one.
        /// </summary>
        public enum MessageType
        {
            ISR_STOP_SWEEP = 0x02,
            ISR_SET_SINGLE_FREQUENCY = 0x04,
            ISR_OUT_DATA_READY = 0x09,
            ISR_START_LIST_SWEEP = 0x0a,
            ISR_NIOS_RETURN_IF_CAL_DATA = 0x0c,
            ISR_NIOS_RETURN_TEMPERATURE_SENSOR = 0x11,
            ISR_NIOS_GET_IF_CAL_DATA = 0x14,
            ISR_TIME_STAMP = 0x15,
            ISR_SET_SERIAL_NUMBER = 0x16,
            ISR_UPDATE_NIOS_FIRMWARE = 0x17,
            ISR_UPDATE_FPGA_OPTIONS = 0x19,
            ISR_SELFTEST = 0x1a,
            ISR_CHANGE_TIME_BASE_DAC = 0x20,
            ISR_SAVE_CURRENT_TIME_BASE_DAC = 0x21,
            ISR_RESTORE_TIME_BASE_DAC = 0x22,
            ISR_NIOS_GET_TIME_BASE_CAL_CONFIG = 0x23,
            ISR_NIOS_RETURN_TIME_BASE_CAL_CONFIG = 0x24,
            ISR_NIOS_RETURN_SERIAL_NUMBER = 0x25,
            ISR_UPDATE_FPGA = 0x26,
            ISR_NIOS_GET_FIRST_USE_TIME_STAMP = 0x27,
            ISR_NIOS_RETURN_FIRST_USE_TIME_STAMP = 0x28,
            ISR_REPEAT_SWEEP = 0x29,
            ISR_TIMEDOMAIN_KEY = 0x31,
            ISR_TIMEDOMAIN_QUERY = 0x32,
            ISR_TIMEDOMAIN_DISABLE = 0x33,
            ISR_SCRATCH_8_INT_CONFIG = 0x34,
            ISR_MEAS_CONFIG = 0x35,
            ISR_SYSTEM_CONFIG = 0x36,
            ISR_DATA_POINT_ATTR = 0x3A,
            ISR_FREQ_INDEX = 0x38,
            ISR_SET_SINGLE_FREQ_AND_RET_STATUS = 0x3f,
            ISR_NIOS_RETURN_ALC_CAL_DATA = 0x40,
            ISR_NIOS_GET_ALC_CAL_DATA = 0x41,
            ISR_IF_GAIN_RANGING = 0x42,
            ISR_RUN_AND_RET_IF_CAL_STATUS = 0x3B,
            ISR_RUN_AND_RET_IF_FLTR_CAL_STATUS = 0x3C


          

        }

        /// <summary>
        /// These values mix hex and decimal. NIOS_VERSION_NUMBER_0 is 41 (0x29),
        /// FPGA_VERSION_NUMBER_0 is 45 (0x2D), and SERIAL_NUMBER_0 to _3 are the four consecutive
        /// values 138 to 141 (0x8A to 0x8D).
        /// </summary>
        public enum RegRamType
        {
            ISR_STOP_MESSAGE = 0x1E5,
            TEMPERATURE_SENSOR_0 = 0x1E6,
            TEMPERATURE_SENSOR_1 = 0x1E7,
            NIOS_VERSION_NUMBER_0 = 41,
            FPGA_VERSION_NUMBER_0 = 45,
            WAIT_REG_RAM_QUERY_MSG = 0x31,
            BUSY = 0x1FF,
            SERIAL_NUMBER_0 = 138,
            SERIAL_NUMBER_1 = 139,
            SERIAL_NUMBER_2 = 140,
            SERIAL_NUMBER_3 = 141,
            /// <summary>
            /// The two time-base DAC entries are adjacent, at 0x1E8 and 0x1E9, just after the
            /// temperature sensors at 0x1E6 and 0x1E7.
            /// </summary>
            CURRENT_TIME_BASE_DAC_0 = 0x1E8,
            CURRENT_TIME_BASE_DAC_1 = 0x1E9,
            READY_FOR_TRIGGER = 0x4B

        }

        public enum UpdateFirmwareStatus
        {
            Started,
            Completed,
            Fail
        }

        /// <summary>
        /// Started and Reading both equal 0, so Completed takes 1 and Fail takes 2. A stored 0
        /// cannot show which of Started or Reading was meant.
        /// </summary>
        public enum NIOSQueryStatus
        {
            Started = 0,
            Reading = 0,
            Completed,
            Fail
        }
        /// <summary>
        /// NIOS is 0 and FPGA is 1.
        /// </summary>
        public enum FirmwareType
        {
            NIOS,
            FPGA
        }

        /// <summary>
        /// The only member is 1, so default(Mode), which is 0, matches no named value.
        /// </summary>
        public enum Mode
        {
            MODE_STA_8 = 1
        }

        public enum SystemStatus
        {
            CMD_STATUS = 0x1E2
        }

        /// <summary>
        /// Numbered 1 to 4; the value 0 has no name in this enum.
        /// </summary>
        public enum PrepareDevice
        {
            REQ_PREPARE_FIRMWARE_UPDATE = 1,
            REQ_PREPARE_FPGA_UPDATE = 2,
            REQ_PREPARE_UPDATE_SEND_DATA = 3,
            REQ_PREPARE_UPDATE_STOP_SEND_DATA = 4
        }
    }
}
