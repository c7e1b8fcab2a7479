/*
 * Code-behind for a two-row table with right and left ear rows under AC, BC and Ai header columns.
 * Callers pass measured values in through SetPta and SetSii, which convert them and store the
 * results in six nullable-int dependency properties, one per ear and column. Two layout handlers
 * keep the rows in step: one aligns column widths across every row of StackPanel, and the other
 * caps the outer group box's width to the rows' total width.
 */
using System.Linq;
using System.Windows;
using System.Windows.Media;
using BriteMex.Data.Common;
using BriteMex.MeasureControl;

namespace BriteMex.Plugin.Aud.UI
{
	public partial class PtaTable
	{
		public PtaTable()
		{
			InitializeComponent();
			InitRows();
			// Runs after every layout pass, so the width cap follows any change in row content.
			LayoutUpdated += PtaTable_LayoutUpdated;
		}

		private void InitRows()
		{
			// Content1 of the header is left unset, leaving the corner above the ear labels empty.
			HeaderRow.Content2 = AudStringResources.PtaAc;
			HeaderRow.Content3 = AudStringResources.PtaBc;
			HeaderRow.Content4 = AudStringResources.Ai;

			Row1.Content1 = AudStringResources.Right;
			Row1.Label1.Foreground = Brushes.Red;
			Row2.Content1 = AudStringResources.Left;
			Row2.Label1.Foreground = Brushes.Blue;

			// Columns 2 and 3 get a right border as separators; column 4 is last and gets none.
			Row1.Label2.BorderThickness = new Thickness(0, 0, 1, 0);
			Row1.Label3.BorderThickness = new Thickness(0, 0, 1, 0);
			Row2.Label2.BorderThickness = new Thickness(0, 0, 1, 0);
			Row2.Label3.BorderThickness = new Thickness(0, 0, 1, 0);

			HeaderRow.Label2.Margin = new Thickness(0, 0, 5, 0);
			HeaderRow.Label3.Margin = new Thickness(0, 0, 5, 0);

			// Headers are centred while the values below them are right-aligned.
			HeaderRow.Label2.HorizontalContentAlignment = HeaderRow.Label3.HorizontalContentAlignment = HeaderRow.Label4.HorizontalContentAlignment = HorizontalAlignment.Center;
			Row1.Label2.HorizontalContentAlignment = Row1.Label3.HorizontalContentAlignment = Row1.Label4.HorizontalContentAlignment = HorizontalAlignment.Right;
			Row2.Label2.HorizontalContentAlignment = Row2.Label3.HorizontalContentAlignment = Row2.Label4.HorizontalContentAlignment = HorizontalAlignment.Right;
		}

		private void stackPanel_OnLayoutUpdated(object sender, System.EventArgs e)
		{
			// Every child of StackPanel must be a FourColumnRow, or Cast throws
			// InvalidCastException when ToList enumerates it.
			FourColumnRow.StreamlineColumns(StackPanel.Children.Cast<FourColumnRow>().ToList());
		}

		private void PtaTable_LayoutUpdated(object sender, System.EventArgs e)
		{
			// Adds 10 of slack to the rows' width: rows totalling 240 give a MaxWidth of 250.
			OuterGroupBox.MaxWidth = FourColumnRow.GetTotalWidth(StackPanel.Children.Cast<FourColumnRow>().ToList()) + 10;
		}

		internal void SetPta(PtaInfo ptaInfo)
		{
			var ptaAcLeft = ptaInfo.LeftAc;
			var ptaAcRight = ptaInfo.RightAc;
			var ptaBcLeft = ptaInfo.LeftBc;
			var ptaBcRight = ptaInfo.RightBc;

			// Each of the four values goes through GetPrettyPta separately before being stored.
			PtaAcLeft = CalculationUtil.GetPrettyPta(ptaAcLeft);
			PtaAcRight = CalculationUtil.GetPrettyPta(ptaAcRight);
			PtaBcLeft = CalculationUtil.GetPrettyPta(ptaBcLeft);
			PtaBcRight = CalculationUtil.GetPrettyPta(ptaBcRight);
		}

		internal void SetSii(int siiLeft, int siiRight)
		{
			// ConvertFromUndefInt turns each raw int into the nullable value stored in the
			// property.
			SiiLeft = Defines.ConvertFromUndefInt(siiLeft);
			SiiRight = Defines.ConvertFromUndefInt(siiRight);
		}

		/// <summary>
		/// Registered without metadata, so each property defaults to null and has no change
		/// callback.
		/// </summary>
		private static readonly DependencyProperty PtaAcLeftProperty = DependencyProperty.Register("PtaAcLeft", typeof(int?), typeof(PtaTable));
		private static readonly DependencyProperty PtaBcLeftProperty = DependencyProperty.Register("PtaBcLeft", typeof(int?), typeof(PtaTable));
		private static readonly DependencyProperty SiiLeftProperty = DependencyProperty.Register("SiiLeft", typeof(int?), typeof(PtaTable));

		private static readonly DependencyProperty PtaAcRightProperty = DependencyProperty.Register("PtaAcRight", typeof(int?), typeof(PtaTable));
		private static readonly DependencyProperty PtaBcRightProperty = DependencyProperty.Register("PtaBcRight", typeof(int?), typeof(PtaTable));
		private static readonly DependencyProperty SiiRightProperty = DependencyProperty.Register("SiiRight", typeof(int?), typeof(PtaTable));

		public int? PtaAcLeft
		{
			get { return ((int?)(GetValue(PtaAcLeftProperty))); }
			set { SetValue(PtaAcLeftProperty, value); }
		}

		public int? PtaBcLeft
		{
			get { return ((int?)(GetValue(PtaBcLeftProperty))); }
			set { SetValue(PtaBcLeftProperty, value); }
		}

		public int? SiiLeft
		{
			get { return ((int?)(GetValue(SiiLeftProperty))); }
			set { SetValue(SiiLeftProperty, value); }
		}

		public int? PtaAcRight
		{
			get { return ((int?)(GetValue(PtaAcRightProperty))); }
			set { SetValue(PtaAcRightProperty, value); }
		}

		public int? PtaBcRight
		{
			get { return ((int?)(GetValue(PtaBcRightProperty))); }
			set { SetValue(PtaBcRightProperty, value); }
		}

		public int? SiiRight
		{
			get { return ((int?)(GetValue(SiiRightProperty))); }
			set { SetValue(SiiRightProperty, value); }
		}
	}
}
