/*
 * Picks a WPF data template for a user comment: the camera template when the comment has both
 * symbols, and the normal one otherwise.
 */
using System.Windows;
using System.Windows.Controls;
using IxbeVel.Pmm.CommonPresentation.ViewModel.UserComments;

namespace IxbeVel.Pmm.CommonPresentation.Utility
{    
    public class TestTypeTemplateSelector : DataTemplateSelector
    {
        public DataTemplate NormalTemplate { get; set; }

        public DataTemplate CameraTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // A null item falls through to NormalTemplate, and any other item must be a
            // UserComment or the cast throws.
            if (item != null)
            {
                UserComment userComment = (UserComment)item;
                if (userComment.FirstSymbol != null && userComment.SecondSymbol != null)
                {
                    return CameraTemplate;
                }
            }

            return NormalTemplate;
        }
    }     
}
