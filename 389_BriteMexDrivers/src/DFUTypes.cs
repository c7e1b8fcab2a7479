using System;

namespace BriteMex.Drivers
{
    /// <summary>
    /// These enums cross into native DfuWrapper callbacks. Members have no explicit values, so each
    /// one's number is its position counting from zero. Inserting, removing or reordering a member
    /// shifts every later value and breaks the match with the native side.
    /// </summary>
    public class DFUTypes
    {
        /// <summary> States of the DFU queue </summary>
        public enum State
        {
            /// <summary>DFU Inactive</summary>
            inactive,

            /// <summary>DFU is idle</summary>
            idle,

            /// <summary>DFU is rconfiguring</summary>
            reconfigure,

            /// <summary>DFU is uploading</summary>
            upload,

            /// <summary>DFU is downloading</summary>
            download,

            /// <summary>DFU is manifesting</summary>
            manifest
        } ;

        /// <summary> Operations of the DFU engine </summary>
        public enum Operation
        {
            /// <summary>DFU is rconfiguring</summary>
            ready,
            /// <summary>
            /// The reconfigure steps are listed in the order they occur while switching the dongle
            /// toward DFU mode.
            /// </summary>
            reconfigure_connect,
            reconfigure_start_runtime,
            reconfigure_start_dfu,
            reconfigure_checking,

            /// <summary>DFU is uploading</summary>
            upload_prepare,
            /// <summary>
            /// Upload reads from the dongle and download writes firmware to it, as fail_no_upload
            /// and fail_no_download below describe.
            /// </summary>
            upload_progress,
            upload_verify,

            /// <summary>DFU is downloading</summary>
            download_prepare,
            /// <summary>
            /// Download progress and verify follow download_prepare and must keep this relative
            /// order.
            /// </summary>
            download_progress,
            download_verify,

            /// <summary>DFU is manifesting</summary>
            manifest_start_runtime,
            /// <summary>
            /// Retrying the runtime start sits between its first attempt and manifest_fail.
            /// </summary>
            manifest_retry_runtime,
            manifest_fail,

            /// <summary>DFU is doing recovery</summary>
            recover_clean_up,
            /// <summary>
            /// Last Operation member. New members must be added after it to keep the existing
            /// numbers.
            /// </summary>
            recover_fail
        } ;

        /// <summary> Gives Sub operations while transporting for the DFU engine </summary>
        public enum SubOperation
        {
            /// <summary>
            /// Zero, and therefore the default value when no transport sub-step applies.
            /// </summary>
            no_sub_operation,

            /// <summary>passive_le / active_le</summary>
            transport_bcsp_passive_le,
            /// <summary>
            /// The three BCSP variants differ only in link establishment and must stay together in
            /// this order.
            /// </summary>
            transport_bcsp_active_le,
            transport_bcsp_no_le,

            /// <summary>/H4 notification</summary>
            transport_h4,

            /// <summary>/USB notifications</summary>
            transport_usb_wait,
            /// <summary>
            /// USB steps run wait, open, check, then established.
            /// </summary>
            transport_usb_open,
            transport_usb_check,
            transport_established,

            /// <summary>/DOWNLOAD notification</summary>
            download_processing
        }

        /// <summary> Sum procedure DFU return code </summary>
        public enum ResultCode
        {
            /// <summary> End results </summary>
            success,      /* no error */
            /// <summary>
            /// success is zero. Every nonzero ResultCode is some kind of failure or abort.
            /// </summary>
            aborted,	/* an external abort request was received */
            fail_unknown,     /* a fail condition was detected which is not handled by other codes */
            fail_unimplemented,   /* a function is declared but not implemented */
            fail_os,	    /* indicates an unexpected error in the OS */

            /// <summary> Low level error codes </summary>
            fail_exception,
            /// <summary>
            /// The low-level group starts here. Values continue counting from the end-result group
            /// with no gap.
            /// </summary>
            fail_no_transport,      /* transport is not ready, no devices found */
            fail_no_upload,   /* dongle does not seem to have an upload partition to read */
            fail_no_download,   /* dongle does not seem to have an nonpatched partition to write */
            fail_file_create,     /* could not create the output (download) file */
            fail_file_open,     /* could not open the input (firmware) file */
            fail_file_short,    /* the input file is too small for any valid firmware */
            fail_file_suffix,   /* file signature was wrong, file is not a firmware file */
            fail_file_read,   /* file could not be read (presumably a low level error) */
            fail_file_crc,    /* firmware file CRC was not valid */
            fail_file_vendor,   /* vendor ID in file did not match that in dongle */
            fail_file_product,    /* product ID in file did not match dongle_ */
            fail_reply_short,   /* reply message from dongle is too short, need 3 bytes */
            fail_reply_long,    /* reply message from dongle is too long, can't parse it fully */
            fail_dfu_target,
            fail_dfu_file,
            fail_dfu_write,
            fail_dfu_erase,
            fail_dfu_check_erased,
            fail_dfu_prog,
            fail_dfu_verify,
            fail_dfu_address,
            fail_dfu_not_done,   /* we downloaded all there was of the file but the DFU system disagrees */
            fail_dfu_firmware,/* low level firmware failure reported by the dongle (no further codes available) */
            fail_dfu_vendor_num,
            fail_dfu_vendor_str,
            fail_dfu_usbr,
            fail_dfu_por,
            fail_dfu_unknown,
            fail_dfu_stalledpkt,

            /** \name USB specific error codes
             *
             * These indicate why we could not enumerate and open a USB device
             */
            fail_usb_open,
            /// <summary>
            /// USB enumeration failures. Their numeric values are positional, not grouped into
            /// ranges.
            /// </summary>
            fail_usb_id,    /* wrong VID/PID */
            fail_usb_desc_short,  /* could not get whole device descriptor */
            fail_usb_desc_long,   /* could not place whole device descriptor (?!) */
            fail_usb_desc_bad,    /* device descriptor not valid */
            fail_usb_no_dfu,    /* USB device is not in DFU mode */
            fail_usb_none,    /* no USB devices are connected */
            fail_usb_ps_read,   /* can't read PS, therefore can't detect DFU capabilities */
            fail_usb_buffer,    /* buffers too small for the host controller */

            /** \name HCI specific error codes
             *
             * These indicate problems connecting to the dongle's internal processor. Because
             * connection are not reliable, alternate methods are employed and errors from those
             * methods are reported here
             */
            fail_hci_unknown_cmd, /* the processor did not recognize the DFU mode command */
            /// <summary>
            /// Hex numbers in the comments of this group are the HCI error codes they map from. The
            /// enum value itself is still the member's position.
            /// </summary>
            fail_hci_no_connection, /* the processor did not respond even to basic HCI messages */
            fail_hci_hardware_fail, /* hardware reset specified by spec */
            fail_hci_page_timeout,  /* mis-spec of rfc wording on page timeout */
            fail_hci_auth_fail, /* authentication spec is poor */
            fail_hci_err_key_missing, /* mis-spec of rfc wording on key missing */
            fail_hci_memory_full,   /* low likelihood */
            fail_hci_connect_timeout, /* (0x08) - Connection timed out */
            fail_hci_max_connect,   /* dongle won't have two connections open */
            fail_hci_max_sco,   /* dongle won't have two connections open */
            fail_hci_acl_exists,
            fail_hci_cmd_disallowed,
            fail_hci_host_rej_resource,
            fail_hci_host_rej_security,
            fail_hci_host_rej_personal, /* Host Rejected due to Personal Device (0x12) */
            fail_hci_host_timeout,  /* (0x10) - host TIMEOUT */
            fail_hci_unsupported,   /* rfc minor error condition */
            fail_hci_invalid_params,    /* rfc minor error condition */
            fail_hci_term_user,
            fail_hci_term_resource, /* HCI Connection Closed due to Limited Resources (0x14) */
            fail_hci_term_off,
            fail_hci_term_local,
            fail_hci_repeated,  /* HCI Repeated Attempts (0x17) (Generally this is to help prevent aggressive pairing of clients */
            fail_hci_no_pairing,
            fail_hci_lmp_unknown,
            fail_hci_unsupported_rem,   /* Unsupported Remote Feature / Unsupported LMP Feature (0x1A), generally incompatibility issues */
            fail_hci_sco_offset,
            fail_hci_sco_interval,
            fail_hci_sco_air_mode,
            fail_hci_lmp_invalid,
            fail_hci_unspecified,
            fail_hci_lmp_unsupported,
            fail_hci_role_change,   /* Role Change Not Allowed (0x21) */
            fail_hci_lmp_timeout,
            fail_hci_lmp_error,
            fail_hci_lmp_not_allowed,
            fail_hci_unknown,   /* unknown HCI error code */

            /** \name DFU mode entry specific error codes
             *
             * These indicate problems when trying to get into DFU mode
             */
            fail_mode_no_dfu,   /* the DFU code is not resident on the dongle */
            /// <summary>
            /// Failures while getting the dongle into DFU mode.
            /// </summary>
            fail_mode_not_idle,   /* Attempting an action that cannot be completed while the device is not idle */
            fail_mode_not_dnload_busy,    /* device not replying to messages to move into DFU mode */
            fail_mode_not_dnload_idle,    /* Attempting an action that cannot be completed while the device is not dnload-idle */
            fail_mode_not_manifest,   /* Received a message that is not manifest wait request */

            /** \name COM port specific error codes
             *
             * These indicate failures while opening a COM or TTY port
             */
            fail_com_open,    /* the serial port indicated could not be opened */
            /// <summary>
            /// COM/TTY transport failures, used only when the dongle is reached over a serial port.
            /// </summary>
            fail_com_start,   /* we failed to detect BCSP-Sync on the port */
            fail_com_connect,   /* we were unable to connect a port, maybe failure to detect wu-confirm */
            fail_com_none,    /* no COM port or BCSP connection attempted yet */
            fail_com_fail,    /* error from COM port, not otherwise categorized */
            fail_com_timeout,   /* I/O on port timed out */
            fail_com_timeout_tx,  /* I/O on port timed out but can't tell if it was transmit or recieve.... */
            fail_com_timeout_rx,  /* I/O on port timed out but can't tell if it was transmit or recieve.... */
            fail_com_short, /* rx from port has too few bytes to be valid */
            fail_com_long,    /* rx from port has too many bytes to be valid */
            fail_com_buffer,    /* Buffers too small */
            fail_com_mismatched,    /* Number transfered does not match including padding */
            /// <summary>
            /// The hex numbers in these comments are BCCMD response codes, not the values of the
            /// enum members.
            /// </summary>
            fail_bccmd_no_such_varid, /* 0x01 - No such varid */
            fail_bccmd_too_big, /* 0x02 - Packet too big */
            fail_bccmd_no_value,    /* 0x03 - No such varid value */
            fail_bccmd_bad_req, /* 0x04 - Bad request type */
            fail_bccmd_no_access,   /* 0x05 - No permission to read or write */
            fail_bccmd_read_only,   /* 0x06 - Cannot read */
            fail_bccmd_write_only,  /* 0x07 - Cannot write */
            fail_bccmd_error,   /* 0x08 - Action caused error */
            fail_bccmd_permission_denied,   /* 0x09 - Must [not] have done obtain warm */
            fail_bccmd_unknown,   /* any other error response from BCCMD */

            /* BT Weightless specific error codes */

            fail_btw_error,   /* 1 - User error, failed to download new patches or dfu wasn't selected */
            /// <summary>
            /// The small numbers in these comments are the library's own status codes, not these
            /// members' values.
            /// </summary>
            fail_btw_not_suppored,    /* 2 - Not supported. Shouldn't happen */
            fail_btw_busy,    /* 3 - Device busy. Either wait, or turn it off and on again or select another device */
            fail_btw_file,    /* 4 - Error in file handling, not set to success errors after this are likely to be due to files or files system access */
            fail_btw_download,    /* 5 - Error while downloading. Either try another time, = use power cycle method or download new firmware and retry */
            fail_btw_system,    /* 6 - System error */
            fail_btw_vendor,
            fail_btw_start_dfu,   /* Could not start DFU mode, so can't continue.. */
            fail_btw_status_short,    /* The returned status buffer was not long enough for the response required. */
            /// <summary>
            /// Last ResultCode member. Appending after it keeps all earlier values stable.
            /// </summary>
            fail_btw_status_long      /* The returned status buffer returned too much data */
        };
    }
}
