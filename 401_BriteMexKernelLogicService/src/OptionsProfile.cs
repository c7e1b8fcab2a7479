namespace BriteMex.Kernel.Logic.Service
{
    using BriteMex.Plugin;

    /// <summary>
    /// Describes the various options profiles which are ready for use
    /// </summary>
    public enum OptionsProfile : int
    {
        /// <summary>
        /// Reflects the results of <see cref="GlobalValue.GlobalOptionsFilePath"/>.
        /// </summary>
        GlobalOption = 0,

        GlobalOptions = GlobalOption,

        /// <summary>
        /// Reflects the results of <see cref="GlobalValue.FactoryDefaultRootFolderPath"/>.
        /// </summary>
        FactoryDefaults = 1,

        /// <summary>
        /// Reflects the results of <see cref="GlobalValue.PersonalRootFolderPath"/>.
        /// </summary>
        UserTest = 2
    }
}
