/*
 * Check-box property type that adds no behaviour of its own to CheckMarkPropertyVM.
 */
namespace Jaltatec.Bootstrapper.Configuration
{
    public class ProductVisibilityCheckMarkPropertyVM : CheckMarkPropertyVM
    {
        public ProductVisibilityCheckMarkPropertyVM()
        {
        }
    }
}
