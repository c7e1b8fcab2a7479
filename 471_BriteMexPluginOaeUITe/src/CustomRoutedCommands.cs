/*
 * Defines the routed UI commands used by the plugin's menus, grouped by menu area into static
 * holder classes. Each command is created once in a static constructor, which the runtime runs
 * before any of that class's static properties is first read. The private setters stop other code
 * from replacing the commands. Menu items and command bindings look up these instances, so the
 * item that raises a command and the binding that handles it share the same object.
 */
namespace BriteMex.Plugin.Oae.UI.Te
{
    using System.Windows.Input;

    public static class FileCommands
    {
        /// <summary>
        /// This command is built with no text, name or gestures. Its meaning comes from the
        /// parameter passed when it is raised, which TeMenu.DoGeneral casts to a CommandId.
        /// </summary>
        static FileCommands()
        {
            General = new RoutedUICommand();
        }

        public static RoutedUICommand General { get; private set; }
    }

    public class MeasureCommands
    {
        static MeasureCommands()
        {
            // Each of the six curve commands has an empty display text and a Ctrl plus digit-row
            // key gesture, Ctrl+1 through Ctrl+6, so curve N can be started from the keyboard. The
            // third argument registers MeasureCommands as the owner type, and the last string of
            // each KeyGesture is only the display text for the gesture.
            MeasureCurve1 = new RoutedUICommand(string.Empty, "MeasureCurve1", typeof(MeasureCommands),
                                                new InputGestureCollection()
                                                    {
                                                      new KeyGesture(Key.D1, ModifierKeys.Control, "Ctrl+1")
                                                    }
                                                );

            MeasureCurve2 = new RoutedUICommand(string.Empty, "MeasureCurve2", typeof(MeasureCommands),
                                                new InputGestureCollection()
                                                    {
                                                      new KeyGesture(Key.D2, ModifierKeys.Control, "Ctrl+2")
                                                    });

            MeasureCurve3 = new RoutedUICommand(string.Empty, "MeasureCurve3", typeof(MeasureCommands),
                                                 new InputGestureCollection()
                                                    {
                                                      new KeyGesture(Key.D3, ModifierKeys.Control, "Ctrl+3")
                                                    });

            MeasureCurve4 = new RoutedUICommand(string.Empty, "MeasureCurve4", typeof(MeasureCommands),
                                                 new InputGestureCollection()
                                                    {
                                                      new KeyGesture(Key.D4, ModifierKeys.Control, "Ctrl+4")
                                                    });

            MeasureCurve5 = new RoutedUICommand(string.Empty, "MeasureCurve5", typeof(MeasureCommands),
                                                 new InputGestureCollection()
                                                    {
                                                      new KeyGesture(Key.D5, ModifierKeys.Control, "Ctrl+5")
                                                    });

            MeasureCurve6 = new RoutedUICommand(string.Empty, "MeasureCurve6", typeof(MeasureCommands),
                                                new InputGestureCollection()
                                                    {
                                                      new KeyGesture(Key.D6, ModifierKeys.Control, "Ctrl+6")
                                                    });
            // Unlike the curve commands, the sequence command is bound to F5 with no modifier key.
            MeasureSequence = new RoutedUICommand(string.Empty, "MeasureSequence", typeof(MeasureCommands),
                                                 new InputGestureCollection()
                                                    {
                                                      new KeyGesture(Key.F5, ModifierKeys.None, "F5")
                                                    });

            // The delete and swap commands have no input gestures, so they can only be raised
            // through a command source such as a menu item, or by code.
            DeleteAllCurvesThisEar = new RoutedUICommand(string.Empty, "DeleteAllCurvesThisEar", typeof(MeasureCommands));

            SwapDataBtwLeftAndRightEar = new RoutedUICommand(string.Empty, "SwapDataBtwLeftAndRightEar", typeof(MeasureCommands));
        }

        public static RoutedUICommand SwapDataBtwLeftAndRightEar { get; private set; }

        public static RoutedUICommand DeleteAllCurvesThisEar { get; private set; }

        public static RoutedUICommand MeasureCurve1 { get; private set; }

        public static RoutedUICommand MeasureCurve2 { get; private set; }

        public static RoutedUICommand MeasureCurve3 { get; private set; }

        public static RoutedUICommand MeasureCurve4 { get; private set; }

        public static RoutedUICommand MeasureCurve5 { get; private set; }

        public static RoutedUICommand MeasureCurve6 { get; private set; }

        public static RoutedUICommand MeasureSequence { get; private set; }
    }

    public class ViewCommands
    {
        static ViewCommands()
        {
            // No gestures are attached, so this command is raised only through its command source
            // or by code.
            EnableShadedSpectralResponse = new RoutedUICommand(string.Empty, "EnableShadedSpectralResponse", typeof(ViewCommands));
        }

        public static RoutedUICommand EnableShadedSpectralResponse { get; private set; }
    }

    public static class HelpCommands
    {
        static HelpCommands()
        {
            AboutDevice = new RoutedUICommand(string.Empty, "AboutDevice", typeof(HelpCommands));
        }

        public static RoutedUICommand AboutDevice { get; private set; }
    }
}
