/*
 * Describes one device as a set of readable and writable values: bus position, PCI identifiers and
 * link speed, and revision numbers for firmware, FPGA and hardware.
 */
using System;

namespace JalreRo
{
    public interface IDeviceInfo
    {
        uint BusNum { get; set; }
        uint DeviceId { get; set; }
        /// <summary>
        /// Each revision property has an OldestCompatibleRev counterpart, but the interface sets no
        /// rule relating the two values.
        /// </summary>
        uint FirmwareOldestCompatibleRev { get; set; }
        uint FirmwareRev { get; set; }
        uint FPGAOldestCompatibleRev { get; set; }
        uint FPGARev { get; set; }
        uint Function { get; set; }
        uint GeographicalAddress { get; set; }
        uint HardwareCalOldestCompatibleRev { get; set; }
        uint HardwareCalRev { get; set; }
        uint HardwareOldestCompatibleRev { get; set; }
        uint HardwareRev { get; set; }
        uint Index { get; set; }
        uint LinkWidth { get; set; }
        uint MaxLinkWidth { get; set; }
        uint MaxTransferRate { get; set; }
        uint MSiId { get; set; }
        uint PCFirmwareRev { get; set; }
        /// <summary>
        /// The interface fixes no length for PciBarAddr or PciBarSize; the implementer or caller
        /// decides it by assigning the array.
        /// </summary>
        uint[] PciBarAddr { get; set; }
        uint[] PciBarSize { get; set; }
        uint PCIFirmwareOldestCompatibleRev { get; set; }
        uint PciVer { get; set; }
        uint SerialNumber { get; set; }
        uint Slot { get; set; }
        uint SubSystemDeviceId { get; set; }
        uint SubSystemVendorId { get; set; }
        uint TransferRate { get; set; }
        uint UniqueId { get; set; }
        bool Useable { get; set; }
        uint VendorId { get; set; }
    }
}
