/*
 * Holds one device's identity, PCI location, link figures and revision pairs as plain get/set
 * properties, with no validation and no change notification. Every property reads or writes
 * exactly one private field. A new instance has every number at 0, Useable false and two
 * six-element arrays of zeros. No setter reads another field, so values can be filled in through
 * the setters in any order.
 */
using System;

namespace JalreRo
{
    /// <summary>
    /// The getters only return stored values, so any comparison has to be done by the caller.
    /// Examples are LinkWidth against MaxLinkWidth, or a revision against its oldest compatible
    /// revision.
    /// </summary>
    public class DeviceInfo : IDeviceInfo
    {
        /// <summary>
        /// The empty constructor leaves every field at its language default, so an unfilled object
        /// reports 0 for every identifier and false for Useable.
        /// </summary>
        public DeviceInfo() { }

        /// <summary>
        /// Several of these fields are exposed under a different name: pciBus as BusNum, pciSlot as
        /// Slot, pciFunction as Function, and interruptId as MSiId.
        /// </summary>
        private UInt32 index;
        private UInt32 uniqueId;
        private UInt32 serialNumber;
        private UInt32 geographicalAddress;
        private UInt32 vendorId;
        private UInt32 subsystemVendorId;
        private UInt32 deviceId;
        private UInt32 subsystemDeviceId;
        private UInt32 pciVer;
        private UInt32 pciBus;
        private UInt32 pciSlot;
        private UInt32 pciFunction;
        private UInt32 interruptId;
        /// <summary>
        /// Rate and width are each kept as a maximum and a current value side by side, and any
        /// UInt32 is accepted for either, with no unit or range check.
        /// </summary>
        private UInt32 maxTransferRate;
        private UInt32 transferRate;
        private UInt32 maxLinkWidth;
        private UInt32 linkWidth;

        /// <summary>
        /// Revisions come in pairs of a current value and an oldest compatible value for firmware,
        /// FPGA, hardware, hardware calibration and pc. The class stores both halves of each pair
        /// but never compares them.
        /// </summary>
        private UInt32 firmwareRev;
        private UInt32 firmwareOldestCompatibleRev;
        private UInt32 fpgaRev;
        private UInt32 fpgaOldestCompatibleRev;
        private UInt32 hardwareRev;
        private UInt32 hardwareOldestCompatibleRev;
        private UInt32 hardwareCalRev;
        private UInt32 hardwareCalOldestCompatibleRev;
        /// <summary>
        /// This pair is reached through PCFirmwareRev and PCIFirmwareOldestCompatibleRev, whose
        /// names differ from each other and from these fields.
        /// </summary>
        private UInt32 pcRev;
        private UInt32 pcOldestCompatibleRev;
        /// <summary>
        /// Both BAR arrays start with six zeroed entries. The setters accept an array of any
        /// length, or null, in their place, so code that indexes entries 0 to 5 depends on callers
        /// having kept six.
        /// </summary>
        private UInt32[] pciBarAddr = new UInt32[6];

        private UInt32[] pciBarSize = new UInt32[6];

        /// <summary>
        /// Defaults to false, so a device counts as not usable until a caller sets Useable.
        /// </summary>
        private bool useable;

        public UInt32 BusNum
        {
            get
            {
                return pciBus;
            }
            set
            {
                pciBus = value;
            }
        }

        public UInt32 DeviceId
        {
            get
            {
                return deviceId;
            }
            set
            {
                deviceId = value;
            }
        }

        public UInt32 FPGAOldestCompatibleRev
        {
            get
            {
                return fpgaOldestCompatibleRev;
            }
            set
            {
                fpgaOldestCompatibleRev = value;
            }

        }

        public UInt32 FPGARev
        {
            get
            {
                return fpgaRev;
            }
            set
            {
                fpgaRev = value;
            }
        }

        public UInt32 FirmwareOldestCompatibleRev
        {
            get
            {
                return firmwareOldestCompatibleRev;
            }
            set
            {
                firmwareOldestCompatibleRev = value;
            }
        }

        public UInt32 FirmwareRev
        {
            get
            {
                return firmwareRev;
            }
            set
            {
                firmwareRev = value;
            }
        }

        /// <summary>
        /// Together, BusNum, Slot and Function give the bus, slot and function numbers of the PCI
        /// location.
        /// </summary>
        public UInt32 Function
        {
            get
            {
                return pciFunction;
            }
            set
            {
                pciFunction = value;
            }
        }

        public UInt32 GeographicalAddress
        {
            get
            {
                return geographicalAddress;
            }
            set
            {
                geographicalAddress = value;
            }
        }



        public UInt32 HardwareCalOldestCompatibleRev
        {
            get
            {
                return hardwareCalOldestCompatibleRev;
            }
            set
            {
                hardwareCalOldestCompatibleRev = value;
            }
        }

        public UInt32 HardwareCalRev
        {
            get
            {
                return hardwareCalRev;
            }
            set
            {
                hardwareCalRev = value;
            }
        }

        public UInt32 HardwareRev
        {
            get
            {
                return hardwareRev;
            }
            set
            {
                hardwareRev = value;
            }
        }

        public UInt32 HardwareOldestCompatibleRev
        {
            get
            {
                return hardwareOldestCompatibleRev;
            }
            set
            {
                hardwareOldestCompatibleRev = value;
            }
        }

        public UInt32 Index
        {
            get
            {
                return index;
            }
            set
            {
                index = value;
            }
        }

        /// <summary>
        /// MSiId reads and writes interruptId; the property name is the only link between the two.
        /// </summary>
        public UInt32 MSiId
        {
            get
            {
                return interruptId;
            }
            set
            {
                interruptId = value;
            }
        }

        public UInt32 MaxLinkWidth
        {
            get
            {
                return maxLinkWidth;
            }
            set
            {
                maxLinkWidth = value;
            }
        }

        public UInt32 MaxTransferRate
        {
            get
            {
                return maxTransferRate;
            }
            set
            {
                maxTransferRate = value;
            }
        }

        public UInt32 PciVer
        {
            get
            {
                return pciVer;
            }
            set
            {
                pciVer = value;
            }
        }

        public UInt32 SerialNumber
        {
            get
            {
                return serialNumber;
            }
            set
            {
                serialNumber = value;
            }
        }

        public UInt32 Slot
        {
            get
            {
                return pciSlot;
            }
            set
            {
                pciSlot = value;
            }
        }

        public UInt32 SubSystemDeviceId
        {
            get
            {
                return subsystemDeviceId;
            }
            set
            {
                subsystemDeviceId = value;
            }
        }

        public UInt32 SubSystemVendorId
        {
            get
            {
                return subsystemVendorId;
            }
            set
            {
                subsystemVendorId = value;
            }
        }

        public UInt32 UniqueId
        {
            get
            {
                return uniqueId;
            }
            set
            {
                uniqueId = value;
            }
        }

        public UInt32 VendorId
        {
            get
            {
                return vendorId;
            }
            set
            {
                vendorId = value;
            }
        }

        public UInt32 LinkWidth
        {
            get
            {
                return linkWidth;
            }
            set
            {
                linkWidth = value;
            }
        }

        /// <summary>
        /// PCFirmwareRev reads and writes pcRev.
        /// </summary>
        public UInt32 PCFirmwareRev
        {
            get
            {
                return pcRev;
            }
            set
            {
                pcRev = value;
            }
        }

        /// <summary>
        /// Backed by pcOldestCompatibleRev, the partner of pcRev behind PCFirmwareRev.
        /// </summary>
        public UInt32 PCIFirmwareOldestCompatibleRev
        {
            get
            {
                return pcOldestCompatibleRev;
            }
            set
            {
                pcOldestCompatibleRev = value;
            }
        }

        public UInt32 TransferRate
        {
            get
            {
                return transferRate;
            }
            set
            {
                transferRate = value;
            }
        }

        /// <summary>
        /// The getter hands out the stored array itself, not a copy, so writing to one of its
        /// elements changes this object. The setter keeps the caller's reference without a length
        /// check.
        /// </summary>
        public UInt32[] PciBarAddr
        {
            get
            {
                return pciBarAddr;
            }
            set
            {
                pciBarAddr = value;
            }
        }

        /// <summary>
        /// Shares arrays by reference in the same way as PciBarAddr. Nothing keeps its length equal
        /// to that of PciBarAddr.
        /// </summary>
        public UInt32[] PciBarSize
        {
            get
            {
                return pciBarSize;
            }
            set
            {
                pciBarSize = value;
            }
        }

        /// <summary>
        /// A plain flag with no tie to any other field; setting it checks no revision or ID.
        /// </summary>
        public bool Useable
        {
            get
            {
                return useable;
            }
            set
            {
                useable = value;
            }
        }
    }
}
