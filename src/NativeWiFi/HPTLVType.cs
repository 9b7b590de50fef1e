/*
 * Names twelve TLV types found in wireless setup data, valued 0 to 11 by declaration order.
 */
namespace NativeWiFi
{
    /// <summary>
    /// TLV types of the wireless setup data
    /// </summary>
    public enum HPTLVType
    {
        /// <summary>
        /// Inserting or reordering members changes the numbers of all later ones.
        /// </summary>
        TLVTypeStatusBitfield,
        TLVTypeAWCVersion,
        TLVTypeAWCMinutesRemaining,
        TLVTypeModelNameString,
        TLVTypeProductSKU,
        TLVTypeDeviceSerialNumber,
        TLVTypeDeviceUUID,
        TLVTypeDeviceSTAIPv4Address,
        TLVTypeIppCapabilities,
        TLVTypeIppPdls,
        TLVTypeIppChangeID,
        TLVType5GHzChannels
    }
}
