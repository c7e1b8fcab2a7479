/*
 * Plain data holders passed across the dongle interface. DongleInfo carries three version bytes
 * and a 6-byte address, which starts zero-filled. UsbEntry and BtEntry wrap a library scan record
 * as an untyped object that the handler later casts back.
 */
namespace BriteMex.Drivers
{
    public class DongleInfo
    {
        public DongleInfo()
        {
            Addr = new byte[6];
            for (int i = 0; i < 6; i++ )
                Addr[i] = 0;
        }

        public byte Version_major { get; set; }
        public byte Version_minor { get; set; }
        public byte Version_patch { get; set; }
        public byte[] Addr { get; set; }
        
    }

    public class UsbEntry
    {
        public UsbEntry(object usbEntry)
        {
            UsbEntryObject = usbEntry;
        }
        public object UsbEntryObject { get; set; }
        
    }

    public class BtEntry
    {
        public BtEntry(object btEntry)
        {
            BtEntryObject = btEntry;
            
        }
        public DongleInfo DongleInfo { get; set; }
        public object BtEntryObject { get; set; }
        
    }
}
