using System;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilder.Interface
{
    /// <summary>
    /// One instance per scope; it keeps FileName between load and save.
    /// </summary>
    public interface IStorageService : ISingletonInScopeDependency
    {
        string FileName { get; }

        bool TryLoad(out string outputXml);

        /// <summary>
        /// The callback turns a file name into saved content or an error text; forceSaveAs asks for
        /// a new target even when a file name is known (callers that only save leave it out).
        /// </summary>
        bool TrySave(Func<string, string> saveReportCallback, bool forceSaveAs = false);

        void Reset();

        void SetReportMetadataOnLoad(string reportMetadata);

        /// <summary>
        /// The file of a template opened otherwise than through TryLoad (named on the command
        /// line), as TryLoad records the file chosen: a later Save writes to it.
        /// </summary>
        void SetFileNameOnLoad(string fileName);
    }
}
