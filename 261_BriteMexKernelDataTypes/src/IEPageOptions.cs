namespace BriteMex.Kernel.Data.Types
{
    public class IEPageOptions
    {
        /// <summary>
        /// Header and footer start as empty strings, not null. Margin starts with the IEPageMargin
        /// defaults and is null only if a caller assigns null.
        /// </summary>
        private string myFooter = "";
        private string myHeader = "";
        private IEPageMargin myMargin = new IEPageMargin();

        /// <summary>
        /// Gets or sets the <see cref="IEPageOptions"/> footer.
        /// </summary>
        /// <value>The <see cref="IEPageOptions"/> footer.</value>
        public string Footer
        {
            get
            {
                return myFooter;
            }
            set
            {
                myFooter = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the <see cref="IEPageOptions"/> header.
        /// </summary>
        /// <value>The <see cref="IEPageOptions"/> header.</value>       
        public string Header
        {
            get
            {
                return myHeader;
            }
            set
            {
                myHeader = value;
            }
        }

        public IEPageMargin Margin
        {
            get
            {
                return myMargin;
            }
            set
            {
                myMargin = value;
            }
        }
    }
}
