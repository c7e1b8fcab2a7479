using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using NorsaVel.CommonControls.AutoCheckCheckBox;

namespace BriteMex.Plugin.Aud.UI.Pediatric
{
    /// <summary>
    /// The conditions (aided condition, transducer, routing) the pediatric audiogram holds
    /// responses for, one box each. A click asks for that condition through Show; the boxes do
    /// not check themselves: the view marks the ones its selected condition includes
    /// (UpdateResponseStatus), so more than one box can be checked.
    /// </summary>
    public class ConditionSelector : UserControl
    {
        private readonly WrapPanel _panel = new WrapPanel();
        private readonly List<AutoCheckCheckBox> _boxes = new List<AutoCheckCheckBox>();

        /// <summary>Raised with the condition of a clicked box.</summary>
        public event Action<PediatricCondition> Show;

        public ConditionSelector()
        {
            Content = _panel;
        }

        /// <summary>
        /// Replaces the boxes with one per condition, in the given order, checked as isSelected
        /// says.
        /// </summary>
        public void UpdateResponses(IEnumerable<PediatricCondition> conditions, Func<PediatricCondition, bool> isSelected)
        {
            foreach (var box in _boxes)
            {
                box.Click -= Box_Click;
            }
            _boxes.Clear();
            _panel.Children.Clear();

            foreach (var condition in conditions)
            {
                var box = new AutoCheckCheckBox
                {
                    AutoCheck = false,
                    Tag = condition,
                    Content = ConditionText(condition),
                    Margin = new Thickness(2),
                    IsChecked = isSelected(condition)
                };
                box.Click += Box_Click;
                _boxes.Add(box);
                _panel.Children.Add(box);
            }
        }

        /// <summary>Checks the boxes whose condition isSelected accepts, unchecks the others.</summary>
        public void UpdateResponseStatus(Func<PediatricCondition, bool> isSelected)
        {
            foreach (var box in _boxes)
            {
                box.IsChecked = isSelected((PediatricCondition)box.Tag);
            }
        }

        private void Box_Click(object sender, RoutedEventArgs e)
        {
            var box = sender as AutoCheckCheckBox;
            var condition = box != null ? box.Tag as PediatricCondition : null;
            if (condition != null && Show != null)
            {
                Show(condition);
            }
        }

        /// <summary>The display texts of the three enums (their type converters), comma separated.</summary>
        private static string ConditionText(PediatricCondition condition)
        {
            return string.Join(", ", new[]
            {
                TypeDescriptor.GetConverter(condition.AidedCondition).ConvertToString(condition.AidedCondition),
                TypeDescriptor.GetConverter(condition.Transducer).ConvertToString(condition.Transducer),
                TypeDescriptor.GetConverter(condition.Routing).ConvertToString(condition.Routing)
            });
        }
    }
}
