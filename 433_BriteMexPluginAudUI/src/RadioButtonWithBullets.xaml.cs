/*
 * Code-behind for the RadioButtonWithBullets control, exposing everything as dependency properties
 * so XAML can set or bind them. These cover flags choosing zero, two or three bullets and which
 * bullet is marked, an ICommand and parameter for each bullet position plus one more pair, and
 * button style, size, checked state, group name and upper and lower content. The class only stores
 * and returns values through GetValue and SetValue. Nothing here reacts to a change, checks the
 * flags against each other, or runs a command.
 */
using System.Windows;
using System.Windows.Input;

namespace BriteMex.Plugin.Aud.UI
{
    // The WPF command: BriteMex.Plugin.ICommand (an outer namespace) would be found first.
    using ICommand = System.Windows.Input.ICommand;

    public partial class RadioButtonWithBullets
    {
        /// <summary>
        /// Registered without PropertyMetadata, so the default is false. The three ShowExactly
        /// flags are independent, and nothing here keeps only one of them true. The registered name
        /// string must stay equal to the CLR property name, because bindings and XAML attributes
        /// find the property by that name.
        /// </summary>
        private static readonly DependencyProperty ShowExactly2BulletsProperty =
            DependencyProperty.Register("ShowExactly2Bullets", typeof(bool), typeof(RadioButtonWithBullets));

        private static readonly DependencyProperty ShowExactly3BulletsProperty =
            DependencyProperty.Register("ShowExactly3Bullets", typeof(bool), typeof(RadioButtonWithBullets));

        private static readonly DependencyProperty ShowExactly0BulletsProperty =
            DependencyProperty.Register("ShowExactly0Bullets", typeof(bool), typeof(RadioButtonWithBullets));

        /// <summary>
        /// The SelectBullet flags mark which bullet is selected within the two-bullet or
        /// three-bullet set. Like the Show flags they default to false, and they are not checked
        /// against each other or against the bullet count.
        /// </summary>
        private static readonly DependencyProperty SelectBullet1Of2Property =
            DependencyProperty.Register("SelectBullet1Of2", typeof(bool), typeof(RadioButtonWithBullets));

        private static readonly DependencyProperty SelectBullet2Of2Property =
            DependencyProperty.Register("SelectBullet2Of2", typeof(bool), typeof(RadioButtonWithBullets));

        private static readonly DependencyProperty SelectBullet1Of3Property =
            DependencyProperty.Register("SelectBullet1Of3", typeof(bool), typeof(RadioButtonWithBullets));

        private static readonly DependencyProperty SelectBullet2Of3Property =
            DependencyProperty.Register("SelectBullet2Of3", typeof(bool), typeof(RadioButtonWithBullets));

        private static readonly DependencyProperty SelectBullet3Of3Property =
            DependencyProperty.Register("SelectBullet3Of3", typeof(bool), typeof(RadioButtonWithBullets));


        /// <summary>
        /// InitializeComponent loads the XAML part of the control. All dependency properties are
        /// already registered here, because static field initialisers run before the first instance
        /// is built.
        /// </summary>
        public RadioButtonWithBullets()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Like every wrapper in this class, it only forwards to GetValue and SetValue. WPF
        /// bindings and XAML set values through SetValue directly and skip the wrapper, so logic
        /// added to these setters would not run for bound values. A property-changed callback in
        /// metadata is the place for such logic.
        /// </summary>
        public bool ShowExactly2Bullets
        {
            // The unboxing cast succeeds on a never-set property because the registered default
            // for bool is false, not null.
            get { return (bool)GetValue(ShowExactly2BulletsProperty); }
            set { SetValue(ShowExactly2BulletsProperty, value); }
        }

        public bool ShowExactly3Bullets
        {
            get { return (bool)GetValue(ShowExactly3BulletsProperty); }
            set { SetValue(ShowExactly3BulletsProperty, value); }
        }

        public bool ShowExactly0Bullets
        {
            get { return (bool)GetValue(ShowExactly0BulletsProperty); }
            set { SetValue(ShowExactly0BulletsProperty, value); }
        }

        /// <summary>
        /// Setting one selection flag does not clear the others. A caller that moves the selection
        /// to another bullet has to reset the previous flag itself.
        /// </summary>
        public bool SelectBullet1Of2
        {
            get { return (bool)GetValue(SelectBullet1Of2Property); }
            set { SetValue(SelectBullet1Of2Property, value); }
        }

        public bool SelectBullet2Of2
        {
            get { return (bool)GetValue(SelectBullet2Of2Property); }
            set { SetValue(SelectBullet2Of2Property, value); }
        }

        public bool SelectBullet1Of3
        {
            get { return (bool)GetValue(SelectBullet1Of3Property); }
            set { SetValue(SelectBullet1Of3Property, value); }
        }

        public bool SelectBullet2Of3
        {
            get { return (bool)GetValue(SelectBullet2Of3Property); }
            set { SetValue(SelectBullet2Of3Property, value); }
        }

        public bool SelectBullet3Of3
        {
            get { return (bool)GetValue(SelectBullet3Of3Property); }
            set { SetValue(SelectBullet3Of3Property, value); }
        }


        /// <summary>
        /// Each bullet position in each layout has its own ICommand and parameter pair, so the
        /// two-bullet and three-bullet layouts can route to different commands. Commands and
        /// parameters default to null.
        /// </summary>
        private static readonly DependencyProperty TheBullet1Of2CommandProperty =
            DependencyProperty.Register("TheBullet1Of2Command", typeof(ICommand), typeof(RadioButtonWithBullets));

        private static readonly DependencyProperty TheBullet1Of2CommandParameterProperty =
            DependencyProperty.Register("TheBullet1Of2CommandParameter", typeof(object), typeof(RadioButtonWithBullets));

        private static readonly DependencyProperty TheBullet2Of2CommandProperty =
            DependencyProperty.Register("TheBullet2Of2Command", typeof(ICommand), typeof(RadioButtonWithBullets));

        private static readonly DependencyProperty TheBullet2Of2CommandParameterProperty =
            DependencyProperty.Register("TheBullet2Of2CommandParameter", typeof(object), typeof(RadioButtonWithBullets));

        private static readonly DependencyProperty TheBullet1Of3CommandProperty =
            DependencyProperty.Register("TheBullet1Of3Command", typeof(ICommand), typeof(RadioButtonWithBullets));

        private static readonly DependencyProperty TheBullet1Of3CommandParameterProperty =
            DependencyProperty.Register("TheBullet1Of3CommandParameter", typeof(object), typeof(RadioButtonWithBullets));

        private static readonly DependencyProperty TheBullet2Of3CommandProperty =
            DependencyProperty.Register("TheBullet2Of3Command", typeof(ICommand), typeof(RadioButtonWithBullets));

        private static readonly DependencyProperty TheBullet2Of3CommandParameterProperty =
            DependencyProperty.Register("TheBullet2Of3CommandParameter", typeof(object), typeof(RadioButtonWithBullets));

        private static readonly DependencyProperty TheBullet3Of3CommandProperty =
            DependencyProperty.Register("TheBullet3Of3Command", typeof(ICommand), typeof(RadioButtonWithBullets));

        private static readonly DependencyProperty TheBullet3Of3CommandParameterProperty =
            DependencyProperty.Register("TheBullet3Of3CommandParameter", typeof(object), typeof(RadioButtonWithBullets));

        /// <summary>
        /// TheCommand and TheCommandParameter form a separate pair that is not tied to any bullet
        /// position.
        /// </summary>
        private static readonly DependencyProperty TheCommandProperty =
            DependencyProperty.Register("TheCommand", typeof(ICommand), typeof(RadioButtonWithBullets));

        private static readonly DependencyProperty TheCommandParameterProperty =
            DependencyProperty.Register("TheCommandParameter", typeof(object), typeof(RadioButtonWithBullets));


        /// <summary>
        /// Reads null until a command is set or bound; the reference cast passes null through.
        /// </summary>
        public ICommand TheBullet1Of2Command
        {
            get { return (ICommand)GetValue(TheBullet1Of2CommandProperty); }
            set { SetValue(TheBullet1Of2CommandProperty, value); }
        }

        public object TheBullet1Of2CommandParameter
        {
            get { return GetValue(TheBullet1Of2CommandParameterProperty); }
            set { SetValue(TheBullet1Of2CommandParameterProperty, value); }
        }

        public ICommand TheBullet2Of2Command
        {
            get { return (ICommand)GetValue(TheBullet2Of2CommandProperty); }
            set { SetValue(TheBullet2Of2CommandProperty, value); }
        }

        public object TheBullet2Of2CommandParameter
        {
            get { return GetValue(TheBullet2Of2CommandParameterProperty); }
            set { SetValue(TheBullet2Of2CommandParameterProperty, value); }
        }

        public ICommand TheBullet1Of3Command
        {
            get { return (ICommand)GetValue(TheBullet1Of3CommandProperty); }
            set { SetValue(TheBullet1Of3CommandProperty, value); }
        }

        public object TheBullet1Of3CommandParameter
        {
            get { return GetValue(TheBullet1Of3CommandParameterProperty); }
            set { SetValue(TheBullet1Of3CommandParameterProperty, value); }
        }

        public ICommand TheBullet2Of3Command
        {
            get { return (ICommand)GetValue(TheBullet2Of3CommandProperty); }
            set { SetValue(TheBullet2Of3CommandProperty, value); }
        }

        public object TheBullet2Of3CommandParameter
        {
            get { return GetValue(TheBullet2Of3CommandParameterProperty); }
            set { SetValue(TheBullet2Of3CommandParameterProperty, value); }
        }

        public ICommand TheBullet3Of3Command
        {
            get { return (ICommand)GetValue(TheBullet3Of3CommandProperty); }
            set { SetValue(TheBullet3Of3CommandProperty, value); }
        }

        public object TheBullet3Of3CommandParameter
        {
            get { return GetValue(TheBullet3Of3CommandParameterProperty); }
            set { SetValue(TheBullet3Of3CommandParameterProperty, value); }
        }

        public ICommand TheCommand
        {
            get { return (ICommand)GetValue(TheCommandProperty); }
            set { SetValue(TheCommandProperty, value); }
        }

        public object TheCommandParameter
        {
            get { return GetValue(TheCommandParameterProperty); }
            set { SetValue(TheCommandParameterProperty, value); }
        }

        /// <summary>
        /// ButtonStyle defaults to null. ButtonHeight and ButtonWidth default to 0.0, because no
        /// metadata supplies another value.
        /// </summary>
        private static readonly DependencyProperty ButtonStyleProperty =
           DependencyProperty.Register("ButtonStyle", typeof(Style), typeof(RadioButtonWithBullets));

        private static readonly DependencyProperty ButtonHeightProperty =
            DependencyProperty.Register("ButtonHeight", typeof(double), typeof(RadioButtonWithBullets));

        private static readonly DependencyProperty ButtonWidthProperty =
            DependencyProperty.Register("ButtonWidth", typeof(double), typeof(RadioButtonWithBullets));

        /// <summary>
        /// Typed bool? so a three-state value can be stored; its default is null rather than false.
        /// </summary>
        private static readonly DependencyProperty TheCheckedProperty =
          DependencyProperty.Register("TheChecked", typeof(bool?), typeof(RadioButtonWithBullets));

        /// <summary>
        /// Group name as a string, null by default.
        /// </summary>
        private static readonly DependencyProperty TheGroupNameProperty =
        DependencyProperty.Register("TheGroupName", typeof(string), typeof(RadioButtonWithBullets));


        /// <summary>
        /// Upper and lower content are typed object, so any content, such as a string or an
        /// element, can be assigned.
        /// </summary>
        private static readonly DependencyProperty ButtonUpperPartProperty =
            DependencyProperty.Register("ButtonUpperPart", typeof(object), typeof(RadioButtonWithBullets));

        private static readonly DependencyProperty ButtonLowerPartProperty =
            DependencyProperty.Register("ButtonLowerPart", typeof(object), typeof(RadioButtonWithBullets));


        public Style ButtonStyle
        {
            get { return (Style)GetValue(ButtonStyleProperty); }
            set { SetValue(ButtonStyleProperty, value); }
        }

        /// <summary>
        /// Returns 0.0 if never set, since the registration gives no other default.
        /// </summary>
        public double ButtonHeight
        {
            get { return (double)GetValue(ButtonHeightProperty); }
            set { SetValue(ButtonHeightProperty, value); }
        }

        public double ButtonWidth
        {
            get { return (double)GetValue(ButtonWidthProperty); }
            set { SetValue(ButtonWidthProperty, value); }
        }

        /// <summary>
        /// The nullable cast lets an unset or explicitly null value read back as null, which a
        /// plain bool cast would reject by throwing.
        /// </summary>
        public bool? TheChecked
        {
            get { return (bool?)GetValue(TheCheckedProperty); }
            set { SetValue(TheCheckedProperty, value); }
        }

        public string TheGroupName
        {
            get { return (string)GetValue(TheGroupNameProperty); }
            set { SetValue(TheGroupNameProperty, value); }
        }



        /// <summary>
        /// Returned as object without a cast; null when nothing was assigned.
        /// </summary>
        public object ButtonUpperPart
        {
            get { return GetValue(ButtonUpperPartProperty); }
            set { SetValue(ButtonUpperPartProperty, value); }
        }

        public object ButtonLowerPart
        {
            get { return GetValue(ButtonLowerPartProperty); }
            set { SetValue(ButtonLowerPartProperty, value); }
        }


    }
}
