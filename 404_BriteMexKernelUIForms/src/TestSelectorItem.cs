/*
 * Pairs a file path with its name minus the extension, which is computed once in the constructor;
 * for example, tests\a.xml gives a. The two setters are independent, so assigning FilePath later
 * leaves FileName unchanged.
 */
using System.IO;

namespace BriteMex.Kernel.UI.Forms
{
    public class TestSelectorItem
    {
        private string filePath;
        private string fileName;
    
        public TestSelectorItem(string _filePath)
        {
            this.filePath = _filePath;
            this.fileName = Path.GetFileNameWithoutExtension(this.filePath);
        }

        public string FilePath
        {
            get
            {
                return this.filePath;
            }
            set
            {
                this.filePath = value;
            }
        }

        public string FileName
        {
            get
            {
                return this.fileName;
            }
            set
            {
                this.fileName = value;
            }
        }
    }
}
