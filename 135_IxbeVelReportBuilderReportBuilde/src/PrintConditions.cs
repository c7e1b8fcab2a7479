/*
 * Immutable bundle of print options passed to the preview, print and PDF calls of the report
 * interfaces, marked for DataContract serialization.
 */
using System.Runtime.Serialization;

namespace IxbeVel.ReportBuilder.ReportBuilder.Interface
{
    [DataContract]
    public class PrintConditions
    {
        /// <summary>
        /// Private setters fix values after construction; DataContractSerializer can still assign
        /// them when it deserializes.
        /// </summary>
        [DataMember]
        public PrintMode PrintMode { get; private set; }

        [DataMember]
        public bool Anonymous { get; private set; }

        [DataMember]
        public bool Preliminary { get; private set; }

        [DataMember]
        public bool BlackAndWhite { get; private set; }

        [DataMember]
        public bool UseTemplateDefinedSettings { get; private set; }

        [DataMember]
        public string TargetPath { get; private set; }

        /// <summary>
        /// Stores each argument as given, with no checks, so a null targetPath is kept.
        /// DataContractSerializer skips this constructor, so deserialized values come only from the
        /// data members.
        /// </summary>
        public PrintConditions(
            PrintMode printMode,bool anonymous, bool preliminary, bool blackAndWhite, bool useTemplateDefinedSettings, string targetPath)
        {
            this.PrintMode = printMode;
            this.Anonymous = anonymous;
            this.Preliminary = preliminary;
            this.BlackAndWhite = blackAndWhite;
            this.UseTemplateDefinedSettings = useTemplateDefinedSettings;
            this.TargetPath = targetPath;
        }
    }
}
