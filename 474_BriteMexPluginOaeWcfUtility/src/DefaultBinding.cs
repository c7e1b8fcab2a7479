/*
 * Named-pipe binding settings shared by both sides: one-minute open, close and send timeouts, a
 * ten-minute receive timeout, buffered transfer, small reader quotas and security mode None.
 * DefaultClientBinding and DefaultHostBinding add the message size limits.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;
using System.Net.Security;

namespace BriteMex.Plugin.Oae.WcfUtility
{

    public abstract class DefaultBinding : NetNamedPipeBinding
    {
        public DefaultBinding(string name)
        {
            // A null name keeps the binding's default name, and DefaultHostBinding always passes
            // null.
            if (name != null)
            {
                Name = name;
            }

            CloseTimeout = new TimeSpan(0, 1, 0);
            OpenTimeout = new TimeSpan(0, 1, 0);

            // ClientBase sends a heartbeat every 60 s, well inside this inactivity limit.
            ReceiveTimeout = new TimeSpan(0, 10, 0);
            SendTimeout = new TimeSpan(0, 1, 0);

            TransactionFlow = false;
            TransferMode = TransferMode.Buffered;
            TransactionProtocol = TransactionProtocol.OleTransactions;
            HostNameComparisonMode = HostNameComparisonMode.StrongWildcard;

            // 524288 bytes is 512 KB of pooled buffers.
            MaxBufferPoolSize = 524288;

            // The reader quotas below reject strings and arrays over 16384 elements and nesting
            // deeper than 32 levels.
            MaxConnections = 10;
            
            // Small settings as default
            ReaderQuotas = new XmlDictionaryReaderQuotas
            {
                MaxDepth = 32,
                MaxStringContentLength = 16384,
                MaxArrayLength = 16384,
                MaxBytesPerRead = 4096,
                MaxNameTableCharCount = 16384
            };

            // To allow all services to connect, no security
            Security = new NetNamedPipeSecurity
            {
                Mode = NetNamedPipeSecurityMode.None,
                Transport = new NamedPipeTransportSecurity
                {
                    ProtectionLevel = ProtectionLevel.EncryptAndSign
                }
            };
        }
    }
}
