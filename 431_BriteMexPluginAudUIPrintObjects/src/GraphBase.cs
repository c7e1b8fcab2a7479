/*
 * Base WinForms control for printable graphs. It lazily resolves a configuration and an
 * `AudService` from components registered by name in its container. It also holds optional padding
 * and a selected ear, which `SetAttributes` fills from a name/value table through the virtual
 * `SetValue`. `Draw` forwards to the abstract `DrawGraph`, and `DrawToBitmap` lets a subclass
 * render any `IPrintable` off-screen at double resolution and scale it back into the clip
 * rectangle. View options come in two forms: a single `ViewOptions` object read through
 * `GetOptions<T>`, and the `IViewOptionEx` array whose first element carries the plugin
 * configuration.
 */
namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using BriteMex.BaseGraph;
    using BriteMex.Diagnostics;
    using BriteMex.Plugin.Aud.Data.Configuration;
    using BriteMex.Plugin.Aud.Logic;

    /// <summary>
    /// Base control for all printable graphs
    /// </summary>
    [TypeDescriptionProvider(typeof(BriteMex.LowLevelUtility.AbstractControlDescriptionProvider<GraphBase, Control>))]
    public abstract class GraphBase : Control, IGraphExtended, IViewOptionEx
    {
        /// <summary>
        /// Cached on the first read of `Configuration` that finds a container; until then, or if
        /// the lookup fails, it stays null and the lookup is repeated on the next read.
        /// </summary>
        private IConfiguration _configuration;
        private AudService _service;
        /// <summary>
        /// Null means the attribute table did not set this side; `GetPadding` turns any still-null
        /// side into zero on first use.
        /// </summary>
        private int? padLeft;
        private int? padRight;
        private int? padBottom;
        private int? padTop;
        /// <summary>
        /// Reset to Monaural at the start of every `SetValue`, so a table without an "EarStates"
        /// row always yields Monaural.
        /// </summary>
        private EarStates selectedEar;

        /// <summary>
        /// Get the type of the viewoptions
        /// </summary>
        public abstract string OptionsType { get; }

        protected internal IConfiguration Configuration
        {
            get
            {
                // Looks up only when nothing is cached and the control is sited in a container; a
                // component of another type gives null through `as`.
                if (this._configuration == null && this.Container != null)
                {
                    this._configuration = this.Container.Components["Configuration"] as IConfiguration;
                }

                return this._configuration;
            }
        }

        protected AudService Service
        {
            get
            {
                if (this._service == null && this.Container != null)
                {
                    // The component is looked up by the name "Services"; if it is missing or not
                    // an `AudService`, null is cached and the lookup runs again on the next read.
                    IComponent com = this.Container.Components["Services"];
                    this._service = com as AudService;
                }

                return this._service;
            }
        }

        protected int? PadLeft
        {
            get { return this.padLeft; }
            set { this.padLeft = value; }
        }

        protected int? PadRight
        {
            get { return this.padRight; }
            set { this.padRight = value; }
        }

        protected int? PadBottom
        {
            get { return this.padBottom; }
            set { this.padBottom = value; }
        }

        protected int? PadTop
        {
            get { return this.padTop; }
            set { this.padTop = value; }
        }

        protected EarStates SelectedEar
        {
            get { return this.selectedEar; }
            set { this.selectedEar = value; }
        }

        /// <summary>
        /// Print pe to bitmap and then draw the bitmap under pe
        /// </summary>
        /// <param name="pe"></param>
        /// <param name="printable"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        protected virtual void DrawToBitmap(PaintEventArgs pe, IPrintable printable, int x, int y)
        {
            // The off-screen area is twice the clip size on each axis and always starts at 0,0,
            // e.g. a 200x100 clip gives a 400x200 bitmap.
            var graphArea = new Rectangle(0, 0, pe.ClipRectangle.Width * 2, pe.ClipRectangle.Height * 2);
            var tempBitmap = new Bitmap(graphArea.Width, graphArea.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            Graphics tempGraphics = Graphics.FromImage(tempBitmap);

            // The printable gets a clip rectangle offset by x,y but with the doubled size, while
            // the bitmap itself is drawn from its own origin.
            Rectangle intArea = new Rectangle(x, y, graphArea.Width, graphArea.Height);

            // Filled white first so that any area the printable leaves untouched prints as white.
            tempGraphics.FillRectangle(System.Drawing.Brushes.White, graphArea);

            PaintEventArgs tempPaintEvent = new PaintEventArgs(tempGraphics, intArea);

            printable.Draw(tempPaintEvent);

            // Drawing the doubled bitmap into the clip rectangle scales it down by half, e.g.
            // 400x200 back into 200x100.
            pe.Graphics.DrawImage(tempBitmap, pe.ClipRectangle);
        }

        protected void DrawToBitmap(PaintEventArgs pe, IPrintable ip)
        {
            this.DrawToBitmap(pe, ip, 0, 0);
        }

        protected virtual void InitializeGraphSettings(BaseGraph graph)
        {
            // Axis unit labels are cleared, and the margin comes from the attribute padding, with
            // unset sides as zero.
            graph.XAxis.Unit = null;
            graph.YAxis.Unit = null;

            graph.Margin = this.GetPadding();
        }

        protected virtual Padding GetPadding()
        {
            if (!this.PadLeft.HasValue)
            {
                this.PadLeft = 0;
            }
            if (!this.PadRight.HasValue)
            {
                this.PadRight = 0;
            }
            if (!this.PadTop.HasValue)
            {
                this.PadTop = 0;
            }
            if (!this.PadBottom.HasValue)
            {
                this.PadBottom = 0;
            }

            // The `Padding` constructor order is left, top, right, bottom, which differs from the
            // order of the checks above.
            return new Padding(this.PadLeft.Value, this.PadTop.Value, this.PadRight.Value, this.PadBottom.Value);
        }


        /// <summary>
        /// Returns a Control returned by a Print
        /// class
        /// </summary>
        public Control PrintView
        {
            get { return this; }
        }

        public IEnumerable<IAction> Data
        {
            get;
            set;
        }

        public void Draw(PaintEventArgs pe)
        {
            this.DrawGraph(pe);
        }

        /// <summary> Draw Graph object </summary>
        protected abstract void DrawGraph(PaintEventArgs e);

        public virtual object ViewOptions { get; set; }

        private readonly string[] optionTypesEx = new string[] { "Config.BriteMex.Plugin.Aud.AudPlugin" };

        string[] IViewOptionEx.OptionTypes
        {
            get
            {
                return this.optionTypesEx;
            }
        }

        private IPluginConfiguration configuration;

        /// <summary>
        /// Get or set the Application Configuration
        /// </summary>
        public IPluginConfiguration PluginConfiguration
        {
            get
            {
                return this.configuration ?? (this.configuration = new PluginConfiguration());
            }
            set
            {
                this.configuration = value;
            }
        }

        /// <summary>
        /// Get or set the view options
        /// </summary>
        object[] IViewOptionEx.ViewOptions
        {
            get
            {
                // Reads the field rather than the property, so before anything sets or reads
                // `PluginConfiguration` this returns a one-element array holding null.
                return new object[] { this.configuration };
            }
            set
            {
                // Only the first element is examined; a value of another type is logged and the
                // current configuration is kept.
                if (value[0] is IPluginConfiguration)
                {
                    this.configuration = value[0] as IPluginConfiguration;
                }
                else
                {
                    OdsTrace.Instance.WriteWarning("Unexpected measType provided (Not IPluginConfiguration): " + value[0]);
                }
            }
        }

        protected virtual T GetOptions<T>() where T : class, new()
        {
            // A matching object is returned as the same instance; a non-null object of another
            // type is logged and then replaced by a new T, discarding it.
            if (this.ViewOptions is T)
            {
                return (T)this.ViewOptions;
            }
            else if (this.ViewOptions != null)
            {
                OdsTrace.Instance.WriteWarning("Unexpected measType provided (ViewOptions is not T): " + this.ViewOptions + " is not " + typeof(T));
            }

            this.ViewOptions = new T();
            return (T)this.ViewOptions;
        }



        public void SetAttributes(string[,] attributes)
        {
            // Public entry point that forwards to the virtual `SetValue`, so subclasses can extend
            // parsing while the base still handles ear and padding.
            this.SetValue(attributes);
        }

        /// <summary>
        /// Set the attributes data from xml
        /// </summary>
        /// <param name="attributes"></param>
        protected virtual void SetValue(string[,] attributes)
        {
            this.SelectedEar = EarStates.Monaural;

            // Each row is a pair: column 0 holds the name and column 1 the value; unknown names
            // are ignored, and a repeated name lets the later row win.
            for (int count = attributes.GetLength(0), i = 0; i < count; i++)
            {
                string attrValue = attributes[i, 1];

                switch (attributes[i, 0])
                {
                    case "EarStates":
                        this.SelectedEar = Utility.GetEnum<EarStates>(attrValue);
                        break;
                    case "PadLeft":
                        // A failed `TryParse` leaves `intValue` at 0, so an unparsable value sets
                        // the padding to 0 instead of leaving it unset. The variable declared here
                        // is shared by the later cases.
                        int.TryParse(attrValue, out int intValue);
                        this.PadLeft = intValue;
                        break;
                    case "PadRight":
                        int.TryParse(attrValue, out intValue);
                        this.PadRight = intValue;
                        break;
                    case "PadTop":
                        int.TryParse(attrValue, out intValue);
                        this.PadTop = intValue;
                        break;
                    case "PadBottom":
                        int.TryParse(attrValue, out intValue);
                        this.PadBottom = intValue;
                        break;
                }
            }
        }
    }
}
