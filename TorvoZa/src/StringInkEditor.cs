/*
 * Edits a property in a modal StringInkerEditorControl: EditValue turns the value into text with
 * ToText, shows the dialog, and turns the dialog's text back with FromText, which derived editors
 * override to edit other types as text.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace TorvoZa
{
	/// <summary>
	/// Property grid editor for string values; derived editors edit other values as text.
	/// </summary>
	public class StringInkEditor : UITypeEditor
	{
		public override object EditValue (System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IWindowsFormsEditorService editorService = (IWindowsFormsEditorService) provider.
				GetService (typeof (IWindowsFormsEditorService));
			// Without the grid's editor service no dialog is shown and the value comes back
			// unchanged.
			if (editorService != null)
			{
				StringInkerEditorControl ctrl = new StringInkerEditorControl ();
				ctrl.Value = ToText (value);
				editorService.ShowDialog (ctrl);
				// FromText also runs after Cancel, on the text the dialog was given.
				return FromText (ctrl.Value);
			}
			return value;
		}

		protected virtual string ToText (object value)
		{
			return (string) value;
		}

		protected virtual object FromText (string text)
		{
			return text;
		}

		public override UITypeEditorEditStyle GetEditStyle (System.ComponentModel.ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}
	}
}
