/*
 * Contract shared by both device filters: unregistering, updates chosen by type, and the update
 * status.
 */
using System.Collections.Generic;

namespace JalreRo
{
    public interface IDataFilter
    {
        bool UnregisterDevice();

        bool UpdateFirmware(string pathName, uint type);

        bool UpdateFirmware(List<string> pathNames, uint type);

        MTEnum.UpdateFirmwareStatus FirmwareUpgradeStatus { get; set; }
    }
}
