// Stand-in for the NI-VNA boards behind NI-VNA's DriverWrapper driver DLL, not the real hardware.
// How many boards of a kind exist comes from an environment variable; each has its own slot,
// serial number, unique id and revisions, keeps its registers and takes the bytes sent to it,
// telling on standard output what an update brought it.
using System;
using System.Collections.Generic;
using DriverWrapper.DriverConstants;

namespace DriverWrapper
{
    internal class StandInBoard
    {
        public string Name;
        public uint Slot, SerialNumber, UniqueId, FirmwareRev, FPGARev;
        public bool Registered;
        public byte[] Registers = new byte[0x200];
        public List<byte> Received = new List<byte>();
        // an update under way: what is coming ("firmware", "FPGA"), what the board waits for next, and what the host announced
        public string Update, Expecting;
        public int ExpectedLength;
        public uint ExpectedChecksum;

        // Tells, once a transfer is complete, what arrived and whether its length and adler32 checksum match.
        public void Report(string what, int expectedLength, uint expectedChecksum)
        {
            uint s1 = 1, s2 = 0;
            foreach (byte b in Received)
            {
                s1 = (s1 + b) % 65521;
                s2 = (s2 + s1) % 65521;
            }
            uint checksum = s2 << 16 | s1;
            bool match = Received.Count == expectedLength && checksum == expectedChecksum;
            Console.WriteLine("{0}: received {1}, {2} bytes, adler32 {3:X8}, checksum {4}", Name, what, Received.Count, checksum, match ? "matches" : "does not match");
        }

        public void ReportOptions()
        {
            Console.WriteLine("{0}: received FPGA options, {1} bytes", Name, Received.Count);
        }
    }

    internal class StandInBoards
    {
        private readonly string product, countVariable;
        private readonly int unsetCount;
        private readonly uint deviceId, firstSlot, firstSerial, firmwareRev, fpgaRev;
        private readonly Dictionary<uint, StandInBoard> boards = new Dictionary<uint, StandInBoard>();

        public StandInBoards(string product, string countVariable, int unsetCount, uint deviceId, uint firstSlot, uint firstSerial, uint firmwareRev, uint fpgaRev)
        {
            this.product = product;
            this.countVariable = countVariable;
            this.unsetCount = unsetCount;
            this.deviceId = deviceId;
            this.firstSlot = firstSlot;
            this.firstSerial = firstSerial;
            this.firmwareRev = firmwareRev;
            this.fpgaRev = fpgaRev;
        }

        public WD_Driver_RetType Enumerate(out int numDevices)
        {
            string count = Environment.GetEnvironmentVariable(countVariable);
            numDevices = string.IsNullOrEmpty(count) ? unsetCount : int.Parse(count);
            return numDevices > 0 ? WD_Driver_RetType.SUCCESS : WD_Driver_RetType.ERROR_NO_DEVICE;
        }

        // The board at index, made on first use; null when there is no such board.
        public StandInBoard Find(uint index)
        {
            int numDevices;
            Enumerate(out numDevices);
            lock (boards)
            {
                StandInBoard board;
                if (index >= numDevices)
                {
                    return null;
                }
                if (!boards.TryGetValue(index, out board))
                {
                    // revisions are laid out as major(8).minor(4).build(4), phase(2) and build(10) bits
                    board = new StandInBoard { Name = product + " board " + index, Slot = firstSlot + index, SerialNumber = firstSerial + index,
                        UniqueId = (deviceId << 16) + index, FirmwareRev = firmwareRev + index, FPGARev = fpgaRev + index };
                    boards[index] = board;
                }
                return board;
            }
        }

        public WD_Driver_RetType GetDeviceInfo(uint index, out uint pciDeviceId, out uint slot, out uint serialNumber, out uint uniqueId, out uint firmwareRevision, out uint fpgaRevision, out bool free)
        {
            StandInBoard board = Find(index);
            bool found = board != null;
            board = board ?? new StandInBoard();
            pciDeviceId = found ? deviceId : 0;
            slot = board.Slot;
            serialNumber = board.SerialNumber;
            uniqueId = board.UniqueId;
            firmwareRevision = board.FirmwareRev;
            fpgaRevision = board.FPGARev;
            free = found && !board.Registered;
            return found ? WD_Driver_RetType.SUCCESS : WD_Driver_RetType.ERROR_NO_DEVICE;
        }

        public WD_Driver_RetType Register(uint index, bool register)
        {
            StandInBoard board = Find(index);
            if (board == null)
            {
                return WD_Driver_RetType.ERROR_NO_DEVICE;
            }
            lock (board)
            {
                if (board.Registered == register)
                {
                    return register ? WD_Driver_RetType.ERROR_IN_USE : WD_Driver_RetType.ERROR_NOT_REGISTERED;
                }
                board.Registered = register;
                return WD_Driver_RetType.SUCCESS;
            }
        }

        // The registered board at index, or null.
        public StandInBoard Open(uint index)
        {
            StandInBoard board = Find(index);
            return board != null && board.Registered ? board : null;
        }

        public WD_Driver_RetType ReadByte(uint index, uint address, ref byte data)
        {
            StandInBoard board = Open(index);
            if (board == null)
            {
                return WD_Driver_RetType.ERROR_NOT_REGISTERED;
            }
            data = board.Registers[address];
            return WD_Driver_RetType.SUCCESS;
        }

        public WD_Driver_RetType WriteByte(uint index, uint address, byte data)
        {
            StandInBoard board = Open(index);
            if (board == null)
            {
                return WD_Driver_RetType.ERROR_NOT_REGISTERED;
            }
            board.Registers[address] = data;
            return WD_Driver_RetType.SUCCESS;
        }
    }
}
