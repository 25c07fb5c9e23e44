using System;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace TorvoZa
{
	/// <summary>
	/// Property grid editor for string values.
	/// </summary>
	public class StringInkEditor : UITypeEditor
	{
		public override object EditValue (System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IWindowsFormsEditorService editorService = (IWindowsFormsEditorService) provider.
				GetService (typeof (IWindowsFormsEditorService));
			if (editorService != null)
			{
				StringInkerEditorControl ctrl = new StringInkerEditorControl ();
				ctrl.Value = (string) value;
				editorService.ShowDialog (ctrl);
				return ctrl.Value;
			}
			return value;
		}

		public override UITypeEditorEditStyle GetEditStyle (System.ComponentModel.ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}
	}
}
