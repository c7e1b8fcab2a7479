namespace BriteMex.Plugin.Aud
{
    /// <summary>Classification of the transducers used on both channels</summary>
    public enum TransducerCombination
    {
        /// <summary>Not classified</summary>
        NotClassified,

        /// <summary>Same stereo transducers</summary>
        SameStereoTransducers,

        /// <summary>Different stereo transducers</summary>
        DifferentStereoTransducers,

        /// <summary>Stereo and bone</summary>
        StereoAndBone,

        /// <summary>Stereo and mono insert</summary>
        StereoAndMonoInsert,

        /// <summary>Bone and bone</summary>
        BoneAndBone,

        /// <summary>Bone and mono insert</summary>
        BoneAndMonoInsert,

        /// <summary>Mono insert and mono insert</summary>
        MonoInsertAndMonoInsert,

        /// <summary>One channel setup</summary>
        OneChannelSetup
    }
}
