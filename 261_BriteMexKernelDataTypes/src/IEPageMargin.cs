/*
 * Holds four page margins with defaults of 0.25 for top, bottom and right and 1.00 for left. The
 * properties read and write the fields directly, without range checks.
 */
namespace BriteMex.Kernel.Data.Types
{
    public class IEPageMargin
    {
        private double myTop = 0.25;
        private double myBottom = 0.25;
        private double myLeft = 1.00;
        private double myRight = 0.25;

        public double Top
        {
            get
            {
                return myTop;
            }
            set
            {
                myTop = value;
            }
        }
        public double Bottom
        {
            get
            {
                return myBottom;
            }
            set
            {
                myBottom = value;
            }
        }
        public double Left
        {
            get
            {
                return myLeft;
            }
            set
            {
                myLeft = value;
            }
        }
        public double Right
        {
            get
            {
                return myRight;
            }
            set
            {
                myRight = value;
            }
        }
    }
}
