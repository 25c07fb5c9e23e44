/*
 * Edits float properties in a property grid through a modal dialog that starts at the current
 * value and supplies the new one.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace TorvoZa
{
	/// <summary>
	/// Property grid editor for float values.
	/// </summary>
	public class FloatInkEditor : UITypeEditor
	{
		public FloatInkEditor ()
		{
		}

		public override object EditValue (System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Non-float values, and grids without an editor service, get their value back
			// unchanged.
			if (value.GetType () != typeof (Single))
			{
				return value;
			}
			IWindowsFormsEditorService editorService = (IWindowsFormsEditorService) provider.
				GetService (typeof (IWindowsFormsEditorService));
			if (editorService != null)
			{
				FloatInkerEditorControl ctrl  = new FloatInkerEditorControl ();

				ctrl.X = (float) value;
				// The dialog result is not checked, so whatever X holds when the dialog closes
				// becomes the value.
				editorService.ShowDialog (ctrl);

				return ctrl.X;
			}
			return value;
		}


		public override bool GetPaintValueSupported (System.ComponentModel.ITypeDescriptorContext context)
		{
			return false;
		}

		public override UITypeEditorEditStyle GetEditStyle (System.ComponentModel.ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}
	}
}
