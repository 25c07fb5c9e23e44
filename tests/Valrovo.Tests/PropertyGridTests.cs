/*
 * Runs the property grid's editing path without a grid. Each property's UITypeEditor is driven
 * through a fake editor service that types into its dialog. The type converters and the
 * FilterableProperties filtering are checked through TypeDescriptor.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Microsoft.DirectX;
using TorvoZa;
using Xunit;

namespace Valrovo.Tests
{
	public class PropertyGridTests
	{
		/// <summary>
		/// The grid's editor service: the user types into the dialog's box and presses OK.
		/// </summary>
		private class TypingEditorService : IServiceProvider, IWindowsFormsEditorService
		{
			public string Typed;

			/// <summary>
			/// Answers every service request with itself, so the editor finds the dialog service
			/// whatever type it asks for.
			/// </summary>
			public object GetService (Type serviceType)
			{
				return this;
			}

			/// <summary>
			/// Stands in for the user: every TextBox on the dialog gets the typed text, the accept
			/// button is clicked, and OK is returned whatever the dialog decided.
			/// </summary>
			public DialogResult ShowDialog (Form dialog)
			{
				dialog.Show ();
				foreach (Control control in dialog.Controls)
				{
					if (control is TextBox)
						control.Text = Typed;
				}
				dialog.AcceptButton.PerformClick ();
				dialog.Close ();
				return DialogResult.OK;
			}

			public void CloseDropDown ()
			{
			}

			public void DropDownControl (Control control)
			{
			}
		}

		private class Filtered : FilterableProperties
		{
			public string[] Visible;
			public int A { get {return 1;} }
			public int B { get {return 2;} }
			public int C { get {return 3;} }

			protected override string[] VisibleProperties
			{
				get {return Visible;}
			}
		}

		/// <summary>
		/// Does what the grid does on an edit. The editor gets the current value and a null
		/// context, its result is written back, and the value read back afterwards is returned, so
		/// the test sees what the property kept.
		/// </summary>
		private static object Edit (object component, string property, string typed)
		{
			PropertyDescriptor descriptor = TypeDescriptor.GetProperties (component) [property];
			TypingEditorService service = new TypingEditorService ();
			service.Typed = typed;
			UITypeEditor editor = (UITypeEditor) descriptor.GetEditor (typeof (UITypeEditor));
			object value = editor.EditValue (null, service, descriptor.GetValue (component));
			descriptor.SetValue (component, value);
			return descriptor.GetValue (component);
		}

		[Fact]
		public void GridEditsThroughTheInkEditorsAndOffersTheSpecies ()
		{
			CurrentYearGrowth cyg = new CurrentYearGrowth ();

			Assert.Equal ("Tall one", Edit (cyg, "Name", "Tall one"));
			Assert.Equal (2.5f, Edit (cyg, "BaseDiameter", "2.5"));
			Assert.Equal (new Vector3 (1, 2.5f, -3), Edit (cyg, "BasePoint", "1, 2.5, -3"));
			// The expected distance, sqrt(1 + 6.25 + 9) ≈ 4.031, is the length of the new base
			// point itself, so the reference point is expected to sit at the origin.
			Assert.Equal (Math.Sqrt (1 + 6.25 + 9), cyg.DistanceFromReferencePoint, 4);

			TypeConverter species = TypeDescriptor.GetProperties (new PlantPatch ()) ["Species"].Converter;
			// Exclusive standard values mean the grid offers the species only as a fixed list.
			Assert.True (species.GetStandardValuesSupported () && species.GetStandardValuesExclusive ());
			Assert.NotEmpty (species.GetStandardValues ());
		}

		[Fact]
		public void FilterShowsOnlyTheListedPropertiesOrAllWhenNoneAreListed ()
		{
			Filtered filtered = new Filtered ();
			filtered.Visible = new string[] {"C", "A", "Missing"};
			PropertyDescriptorCollection shown = TypeDescriptor.GetProperties (filtered);
			// The listed order is kept and the unknown name is skipped, which gives C and then A.
			Assert.Equal (2, shown.Count);
			Assert.Equal ("C", shown [0].Name);
			Assert.Equal ("A", shown [1].Name);

			filtered.Visible = new string[0];
			// An empty list shows every property, not none.
			Assert.Equal (3, TypeDescriptor.GetProperties (filtered).Count);
		}

		[Fact]
		public void Vector3ConverterRoundTripsThroughTheGridText ()
		{
			TypeConverter converter = TypeDescriptor.GetProperties (new CurrentYearGrowth ()) ["TipPoint"].Converter;
			string text = converter.ConvertToString (new Vector3 (1.5f, -2, 300.25f));

			// Components are joined by a comma and a space, with no trailing zeros, and the same
			// text parses back to the vector.
			Assert.Equal ("1.5, -2, 300.25", text);
			Assert.Equal (new Vector3 (1.5f, -2, 300.25f), converter.ConvertFromString (text));
		}
	}
}
