/*
 * Subclass of SelectionPropertyVM that adds no members and inherits all its behaviour.
 */
namespace Jaltatec.Bootstrapper.Configuration
{
    public class SpeechMaterialSelectionPropertyVM : SelectionPropertyVM
    {
        public SpeechMaterialSelectionPropertyVM()
        {
        }

    }
}
