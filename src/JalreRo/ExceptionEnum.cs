using System;

namespace JalreRo
{
    /// <summary>
    /// Members have no explicit values, so each one's integer is its position counting from 0
    /// (CalBadStr is 0, FlatFreqStr is 1). Inserting, removing or reordering members shifts every
    /// later value. That changes the meaning of any stored, logged or compared number, though not
    /// of the names, so new codes belong at the end. The value is carried as ErrorCode by
    /// VNAArgumentException and VNASystemException.
    /// </summary>
    public enum ExceptionEnum
    {
        /// <summary>
        /// Abnormal calibration kit
        /// </summary>
        CalBadStr,
        /// <summary>
        /// Calibration Kit DC value not within the spec of 0
        /// </summary>
        FlatFreqStr,
        /// <summary>
        /// Requires characterization or replication (get) of a cal set
        /// </summary>
        NeedCharacterization,
        /// <summary>
        /// Function is not allowed in Trouble Shooting Mode
        /// </summary>
        NotAllowedInTroubleShooting,
        /// <summary>
        /// This feature is not available in the current mode
        /// </summary>
        NotAvailable,
        /// <summary>
        /// No calibration
        /// </summary>
        NoCalibration,
        /// <summary>
        /// Not enough system memory
        /// </summary>
        SystemOutOfMemory,
        /// <summary>
        /// This Value is not allowed
        /// </summary>
        NotAllowed,
        /// <summary>
        /// Calibration file name or path exceeds 255 characters
        /// </summary>
        InvalidFileName,
        /// <summary>
        /// This case is only allowed in the Trouble Shooting mode
        /// </summary> 
        OnlyAllowInTroubleShooting,
        /// <summary>
        /// Invalid generator range
        /// </summary>
        Genrange,
        /// <summary>
        /// Invalid start stop range
        /// </summary>
        StrtStop,
        /// <summary>
        /// Internal source 1 generator cal ERROR
        /// </summary>
        IntSrc1EqnError,
        /// <summary>
        /// External source 1 generator cal ERROR
        /// </summary>
        ExtSrc1EqnError,
        /// <summary>
        /// External source 2 generator cal ERROR
        /// </summary>
        ExtSrc2EqnError,
        /// <summary>
        /// External source 3 generator cal ERROR
        /// </summary>
        ExtSrc3EqnError,
        /// <summary>
        /// External source 4 generator cal ERROR
        /// 
        /// </summary>
        ExtSrc4EqnError,
        /// <summary>
        /// Receiver cal ERROR 
        /// </summary>
        ReceiverEqnError,
        /// <summary>
        /// Like every member, its position fixes its number, so moving it would renumber MSEqnError
        /// and everything after it.
        /// </summary>
        RcvrSrcEqnError,
        /// <summary>
        /// Mixer round trip ERROR
        /// </summary>
        MSEqnError,
        /// <summary>
        /// Power meter error
        /// </summary>
        PowerMeterError,
        /// <summary>
        /// Unknown file data
        /// </summary>
        InvalidFile,
        /// <summary>
        /// Incorrect value in parameter.
        /// </summary>
        BadParameter,
        /// <summary>
        /// Device not installed.
        /// </summary>
        NotInstalled,

        /// <summary>
        /// Unspecied exception outside of other categories.
        /// </summary>
        InternalError,

        /// <summary>
        /// Version mismatch
        /// </summary>
        IncompatibleVersion,

        /// <summary>
        /// Device in use
        /// </summary>
        DeviceInUse,
        /// <summary>
        /// Display Control Issues
        /// </summary>
        DisplayControlIssue,

        /// <summary>
        /// Autocal No Characterization File present
        /// </summary>
        AutoCalNoCharacterizationFile,

        /// <summary>
        /// No Autocal module detected
        /// </summary> 
        NoAutocalModuleDetected,

        /// <summary>
        /// Unable to determine Autocal module orientation
        /// </summary> 
        UnabletoDetermineAutoCalModuleOriention,
        
        /// <summary>
        /// Unable to determine Autocal module type
        /// </summary>
        UnabletoDetermineAutoCalModuleType,

        /// <summary>
        /// No 12T cal detected for Autocal
        /// </summary>
        No12TCalDetectedForAutoCal,

        /// <summary>
        /// Autocal not allowed
        /// </summary>
        AutoCalOperationNotAllowed,

        /// <summary>
        /// Incorrect Sweep Range
        /// </summary>
        IncorrectSweepRange,

        /// <summary>
        /// Bad Characterization Data
        /// </summary>
        BadCharacterizationData,

        /// <summary>
        /// Unsupported NIVNAProductId
        /// </summary>
        UnSupportedNIVNAProductId
    }
}
