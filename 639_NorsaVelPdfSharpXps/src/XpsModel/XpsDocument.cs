using System;
using System.IO;
using System.IO.Packaging;
using System.Windows.Documents;

namespace NorsaVel.PdfSharp.Xps.PdfSharp.Xps.XpsModel
{
    /// <summary>
    /// An XPS package read from a stream, giving the fixed documents it holds. The stream is read
    /// while the document is open, so the caller keeps it open until Close.
    /// </summary>
    public class XpsDocument
    {
        private readonly Package _package;
        private readonly Uri _packageUri;
        private readonly System.Windows.Xps.Packaging.XpsDocument _xpsDocument;

        private XpsDocument(Package package, Uri packageUri)
        {
            _package = package;
            _packageUri = packageUri;
            _xpsDocument = new System.Windows.Xps.Packaging.XpsDocument(package, CompressionOption.NotCompressed, packageUri.AbsoluteUri);
        }

        public static XpsDocument Open(Stream stream)
        {
            var package = Package.Open(stream, FileMode.Open, FileAccess.Read);
            // The package is registered under a name of its own so that the XPS reader can resolve
            // its parts; Close removes it again.
            var packageUri = new Uri("pack://xpsconverter" + Guid.NewGuid().ToString("N") + ".xps");
            PackageStore.AddPackage(packageUri, package);
            return new XpsDocument(package, packageUri);
        }

        /// <summary>
        /// The fixed documents of the package's document sequence, in order.
        /// </summary>
        public FixedDocument[] GetFixedDocuments()
        {
            var sequence = _xpsDocument.GetFixedDocumentSequence();
            if (sequence == null)
            {
                return new FixedDocument[0];
            }
            var documents = new FixedDocument[sequence.References.Count];
            for (int i = 0; i < documents.Length; i++)
            {
                documents[i] = sequence.References[i].GetDocument(false);
            }
            return documents;
        }

        public void Close()
        {
            _xpsDocument.Close();
            PackageStore.RemovePackage(_packageUri);
            _package.Close();
        }
    }
}
