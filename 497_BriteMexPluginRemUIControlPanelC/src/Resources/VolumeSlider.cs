/*
 * Provides a volume-style slider that keeps its clamped position in the field val and mirrors it
 * into the Value dependency property. Set configures range, start, neutral point and step; in
 * sticky mode calculateStickyValues narrows the usable range to whole steps from the neutral point
 * and snaps the position. With Follow on and a follow list given, a Value change becomes an offset
 * limited by each following slider's range and applied through Increment. Value changes of the
 * slider part switch the thumb image between on and off by comparison with the neutral point, and
 * raise PositionChange.
 */
namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf.Resources;

using BriteMex.Plugin.Shared.Vsm.UI.ComponentTools;
using BriteMex.MeasureControl;
using BriteMex.GuiTools;
using System;
using System.Windows.Controls;
using System.Windows;

/// <summary>
/// Interaction logic for VolumeSlider.xaml
/// </summary>
public partial class VolumeSlider : MeasureControl, IVolumeSlider
{
   public event EventHandler? PositionChange;

   /// <summary>
   /// Pack URIs of the thumb images; SliderSourceName holds one of them and starts at imageOff
   /// through its property default.
   /// </summary>
   private static string imageOn = "pack://application:,,,/BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf;component/Resources/Images/control_slider_on_10x20.png";
   private static string imageOff = "pack://application:,,,/BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf;component/Resources/Images/control_slider_off_10x20.png";

   public double NeutralValue
   {
      get => this.neutral;
      set => this.neutral = value;
   }

   /// <summary>
   /// Maximum also stores the raw limit in maximum and recalculates the sticky limits; Minimum does
   /// the same, so once both are set in either order, max and min agree with them.
   /// </summary>
   public double Maximum
   {
      get => (double)this.GetValue(MaximumProperty);
      set
      {
         this.SetValue(MaximumProperty, value);
         this.maximum = value;
         calculateStickyValues();
      }
   }

   public double Minimum
   {
      get => (double)this.GetValue(MinimumProperty);
      set
      {
         this.SetValue(MinimumProperty, value);
         this.minimum = value;
         calculateStickyValues();
      }
   }

   public int TickFrequency
   {
      get => (int)this.GetValue(TickFrequencyProperty);
      set => this.SetValue(TickFrequencyProperty, value);
   }

   public bool Sticky
   {
      get => this.sticky;
      set
      {
         this.sticky = value;
         this.calculateStickyValues();
      }
   }

   /// <summary>
   /// Used in two roles: on this slider it lets the Value setter use follow mode when a follow list
   /// is set, and on a slider inside another slider's follow list it decides whether that entry is
   /// checked and moved.
   /// </summary>
   public bool Follow { get => this.follow; set => this.follow = value; }

   /// <summary>
   /// The defaults 2000, -2000 and, for Step, 300 match the initial max, min and step fields, but
   /// the fields maximum and minimum stay 0 until the Maximum and Minimum setters run.
   /// </summary>
   public static readonly DependencyProperty MaximumProperty =
       DependencyProperty.Register("Maximum",
       typeof(double), typeof(VolumeSlider),
       new UIPropertyMetadata(2000d));

   public static readonly DependencyProperty MinimumProperty =
       DependencyProperty.Register("Minimum",
       typeof(double), typeof(VolumeSlider),
       new UIPropertyMetadata(-2000d));

   public static readonly DependencyProperty TickFrequencyProperty =
       DependencyProperty.Register("TickFrequency",
       typeof(int), typeof(VolumeSlider),
       new UIPropertyMetadata(0));

   /// <summary>
   /// Aendert den Wert bestimmt um die dieser Slider veraendert wird
   /// </summary>
   public static readonly DependencyProperty StepProperty = DependencyProperty.Register(
                "Step", typeof(double), typeof(VolumeSlider),
                new UIPropertyMetadata(300d)
                );

   public static readonly DependencyProperty ValueProperty =
      DependencyProperty.Register("Value", typeof(double), typeof(VolumeSlider),
      new UIPropertyMetadata(default(double)));

   public static readonly DependencyProperty SliderSourceNameProperty =
      DependencyProperty.Register("SliderSourceName",
      typeof(string),
      typeof(VolumeSlider), new UIPropertyMetadata(imageOff));

   /// <summary>
   /// Clamped position used by Value and Increment; both write it to ValueProperty.
   /// </summary>
   internal double val;
   private double maximum;
   private double minimum;
   /// <summary>
   /// Effective limits for the non-follow Value setter; equal to Minimum and Maximum unless sticky
   /// mode narrows them to whole steps.
   /// </summary>
   internal double min = -2000d;
   internal double max = 2000d;
   /// <summary>
   /// Neutral point, the origin for sticky steps and the value that selects the on image.
   /// </summary>
   internal double neutral;
   private bool sticky = true;
   private double step = 300d;
   private bool showNeutral = true;
   private bool follow = false;
   private IVolumeSlider[]? followList;
   private double increment = 0.0;

   public VolumeSlider()
   {
      this.InitializeComponent();
      // Making the control its own DataContext lets bindings in its markup that name no source
      // resolve against these properties, such as SliderSourceName.
      this.DataContext = this;
   }


   /// <summary>
   /// Moves the position by a relative amount and is how a leading slider shifts its followers. The
   /// range check uses the raw Minimum and Maximum, not the sticky limits, and a move that would
   /// leave the range is dropped whole: with val 1900 and Maximum 2000, +300 is ignored. Increment
   /// then keeps the last accepted amount.
   /// </summary>
   public double Increment
   {
      get => increment;
      set
      {
         double scaledVal = this.val + value;

         if ((scaledVal < Minimum) || (scaledVal > Maximum))
            return;

         increment = value;
         val += value;
         this.SetValue(ValueProperty, this.val);
         this.UpdateLayout();
      }
   }


   public void IncrementValue()
   {
      // Goes through the Value setter, so clamping and follow mode apply; unlike DecrementValue it
      // does not call positionChange itself.
      this.Value += Step;     //Pruefung min-max erfolgt in set-Methode
   }

   /// <summary>
   /// Dekrementiert den Wert um Step
   /// </summary>
   public void DecrementValue()
   {
      this.Value -= Step;
      positionChange();
   }

   /// <summary>
   /// Gibt den Betrag der Aenderung bestimmen
   /// </summary>
   public double Step
   {
      get => (double)this.GetValue(StepProperty);
      set
      {
         this.step = value;
         this.SetValue(StepProperty, value);
      }
   }

   /// <summary>
   /// Liefert den Momentanwert bzw. stellt diesen ein
   /// </summary>
   public double Value
   {
      get => (double)this.GetValue(ValueProperty);

      set
      {
         // Follow mode turns the request into an offset from val, and each following slider with
         // Follow set can shrink it so that slider lands exactly on its limit: offset +300 for a
         // follower at 1900 with Maximum 2000 becomes +100. A zero offset, before or after
         // limiting, returns without writing ValueProperty.
         if (follow && this.followList != null && followList.Length > 0)
         {
            double offset = value - this.val;

            if (offset == 0)
                return;


            for (int it = 0; it < this.followList.Length; it++)
            {
                if (this.followList[it].Follow)
                {
                    // check maximum condition
                    if ((this.followList[it].Value + offset) > this.followList[it].Maximum)
                    {
                        offset = this.followList[it].Maximum - this.followList[it].Value;
                    }
                    // check minimum condition
                    else if ((this.followList[it].Value + offset) < this.followList[it].Minimum)
                    {
                        offset = this.followList[it].Minimum - this.followList[it].Value;
                    }
                }
            }

            if (offset == 0)
                return;

            // The limited offset goes to every following slider through Increment; this branch
            // never assigns val, so this slider moves only through such a call.
            for (int it = 0; it < this.followList.Length; it++)
            {
               if (this.followList[it].Follow)
               {
                  followList[it].Increment = offset;
               }
            }
         }
         else
         {
            // The value is clamped to the effective limits but not snapped to a step; in sticky
            // mode with neutral 0 and step 300, a request of 2000 gives 1800.
            if (value > this.max)
               this.val = this.max;
            else if (value < this.min)
               this.val = this.min;
            else
               this.val = value;
         }

         // In either branch ValueProperty receives val, so the getter returns the clamped position
         // rather than the requested one.
         value = this.val;
         this.SetValue(ValueProperty, value);
      }
   }

   /// <summary>
   /// Quelle des Bildes
   /// </summary>
   public string SliderSourceName
   {
      get => (string)this.GetValue(SliderSourceNameProperty);
      set => this.SetValue(SliderSourceNameProperty, value);
   }

   /// <summary>
   /// Hier werden die Parameter des Widgets gesetzt
   /// </summary>
   public bool Set(double minVal, double maxVal, double startVal, double neutralVal, double stepVal, bool isSticky)
   {
      // Maximum and Minimum each recompute the sticky limits with the old step; the call to
      // calculateStickyValues after Step and sticky are assigned settles the final limits and
      // snapping.
      this.Maximum = maxVal;
      this.Minimum = minVal;
      // Setting val first gives a zero offset in follow mode, so the Value setter returns without
      // writing ValueProperty; it is written directly below.
      this.val = startVal;
      this.Value = startVal;
      this.SetValue(ValueProperty, this.val);
      this.neutral = neutralVal;
      // Writes the field and the Step dependency property that IncrementValue uses.
      this.Step = stepVal;
      this.sticky = isSticky;

      this.calculateStickyValues();

      // The tick frequency follows the top of the range, and becomes 5 when the maximum is below
      // 2, as in a 0 to 1 range.
      this.TickFrequency = (int)maxVal;
      if (maxVal < 2)
         this.TickFrequency = 5;

      this.SetImageOnOff(this.Value);

      return true;
   }

   /// <summary>
   /// Counts whole steps from neutral to each raw limit, rounds down, then snaps val to the nearest
   /// multiple of step and clamps it. With range -2000 to 2000, neutral 0 and step 300, the 6.67
   /// steps each way give max 1800 and min -1800, and val 500 becomes 600. Without sticky, the raw
   /// limits are copied.
   /// </summary>
   private void calculateStickyValues()
   {
      if (this.sticky)
      {
         double n = (this.maximum - this.neutral) / this.step;
         this.max = Math.Floor(n) * this.step + this.neutral;

         n = (this.neutral - this.minimum) / this.step;
         this.min = this.neutral - (Math.Floor(n) * this.step);

         this.val = Math.Round(this.val / this.step) * this.step;

         if (this.val > this.max)
            this.val = this.max;
         else if (this.val < this.min)
            this.val = this.min;

      }
      else
      {
         this.max = this.maximum;
         this.min = this.minimum;
      }

   }

   private void positionChange()
   {
      this.PositionChange?.Invoke(this, new EventArgs());
   }

   public void SetFollowList(IVolumeSlider[] list)
   {
      // Stores the array reference; it is only consulted while Follow is true and it has at least
      // one entry.
      followList = list;
   }

   public bool ShowNeutral
   {
      get => this.showNeutral;
      set => this.showNeutral = value;
   }

   private void slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
   {
      // Handles a value change of the slider part: updates the thumb image, refreshes layout and
      // raises PositionChange.
      SetImageOnOff(e.NewValue);
      UpdateLayout();
      PositionChange?.Invoke(this, new EventArgs());
   }

   private void SetImageOnOff(double newValue)
   {
      string format;

      // Compares value and NeutralValue as formatted text, two decimals for a 0 to 1 range and one
      // otherwise, so nearby values count as neutral: 0.04 against neutral 0 gives "0.0" on both
      // sides and selects imageOn.
      if (this.Maximum == 1 && this.Minimum == 0)
         format = "N2";
      else
         format = "N1";

      if (newValue.ToString(format) == this.NeutralValue.ToString(format))
         this.SliderSourceName = VolumeSlider.imageOn;
      else
         this.SliderSourceName = VolumeSlider.imageOff;
   }


}
