/*
 * Identifies the Te configuration by a fixed GUID in the view settings category, and keeps one
 * lazily built shared instance.
 */
using System;
using System.Runtime.Serialization;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;

namespace IxbeVel.Oae.TeConfigurationModel.Interface {

    [DataContract]
    public class TeConfigurationId : ConfigurationModelId {

        static readonly Lazy<TeConfigurationId> TheId = new Lazy<TeConfigurationId>(
            () => new TeConfigurationId());

        /// <summary>
        /// Each new instance carries the same GUID and a new category object.
        /// </summary>
        public TeConfigurationId() : base(new Guid(@"A7DDA3CD-32B9-4BDE-9F59-46D00E09E6F6"), new ViewSettingsCategory()) 
        {} // constructor


        public static TeConfigurationId UniqueId { get { return TheId.Value; } }


    } // TeConfigurationId

} // namespace
