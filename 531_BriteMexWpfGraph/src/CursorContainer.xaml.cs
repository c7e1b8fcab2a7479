/*
 * Supplies hand cursors defined as resources in the CursorContainer XAML: JalvetroCursors builds
 * one container lazily on the first property read and returns the Cursor set on the TextBlock
 * stored under each resource key.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BriteMex.WpfGraph
{
    /// <summary>
    /// Interaction logic for CursorContainer.xaml
    /// </summary>
    public partial class CursorContainer
    {
        public CursorContainer()
        {
            InitializeComponent();
        }
    }

    public static class JalvetroCursors
    {
        /// <summary>
        /// Lazy with its parameterless constructor creates the container once, thread-safely, on
        /// the first Value access.
        /// </summary>
        static Lazy<CursorContainer> container = new Lazy<CursorContainer>();

        public static Cursor OpenHand
        {
            get
            {
                return ((TextBlock)(container.Value.Resources["OpenHand"])).Cursor;
            }
        }

        public static Cursor ClosedHand
        {
            get
            {
                return ((TextBlock)(container.Value.Resources["ClosedHand"])).Cursor;
            }
        }
    }
 
}
