/*
 * Holds a four-part Noah version and a public blob size. One constructor splits two packed 32-bit
 * values into 16-bit parts and works out the blob size by comparing the version with 3.6.0.0. The
 * other constructor takes the four parts and the size directly.
 */
namespace BriteMex.Kernel.Data.Types
{
	public class NoahVersion
	{
		#region Contructors and Destructors
		public NoahVersion(int versionMS, int versionLS)
        {
            // Each packed value gives its high 16 bits and low 16 bits. Example: versionMS
            // 0x00030006 gives parts 3 and 6.
            noahCurrentVersion[0] = versionMS >> 16;
            noahCurrentVersion[1] = versionMS & 0xffff;
            noahCurrentVersion[2] = versionLS >> 16;
            noahCurrentVersion[3] = versionLS & 0xffff;
            
			// Field initializers run before the constructor body, so both version arrays already
			// exist when this runs.
			this.publicBlobSize = calculateNoah3PublicBlobSize();
        }

        public NoahVersion( int majorVersion, int minorVersion, int majorBuildNo, int privateBuildNo, int publicBlobSize)
        {
            noahCurrentVersion[0] = majorVersion;
            noahCurrentVersion[1] = minorVersion;
            noahCurrentVersion[2] = majorBuildNo;
            noahCurrentVersion[3] = privateBuildNo;
            this.publicBlobSize = publicBlobSize;
        }
		#endregion

		#region Public properties

		public int FirstMsClientNumber
        {
            get { return noahCurrentVersion[0]; }
        }

		public int SecondMsClientNumber
        {
            get { return noahCurrentVersion[1]; }
        }

		public int FirstLsClientNumber
        {
            get { return noahCurrentVersion[2]; }
        }

		public int SecondLsClientNumber
        {
            get { return noahCurrentVersion[3]; }
        }

		#endregion //Public properties		
		#region Public methods
		public int GetPublicBlobSize()
		{
            return this.publicBlobSize;
        }
		#endregion //Public methods		
		#region Private methods
		private int calculateNoah3PublicBlobSize()
        {
            bool isNoah3_6 = true;
            for (int i = 0; i < noahCurrentVersion.Length; i++)
            {
       
                // Current version is older than 3.6
                if (this.noahCurrentVersion[i] < noah3_6Version[i])
                {
                    isNoah3_6 = false;
					break;
                }
                // Current version is newer than 3.6
                if (this.noahCurrentVersion[i] > noah3_6Version[i])
                {
                    isNoah3_6 = true;
					break;
                }
            }

            if (isNoah3_6 == false)
            {
                return noahPublicBlobSizeV3_0;
            }
            else
            {
                return noahPublicBlobSizeV3_6;
            }

        }
		#endregion //Private methods		
		#region Misc declarations
		int publicBlobSize;
		#endregion //Misc declarations	

		#region Private variables
		private const int noahPublicBlobSizeV3_0 = 65400;
        private const int noahPublicBlobSizeV3_6 = 3072000;
        private const int noahPrivateBlobSizeV3_0 = 8192;
        private const int noahPrivateBlobSizeV3_6 = 3072000;
        private int[] noah3_6Version = new int[] { 3, 6, 0, 0 };
        private int[] noahCurrentVersion = new int[4];

		#endregion //Private variables	
	}
}
