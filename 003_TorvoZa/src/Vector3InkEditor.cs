using System;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using Microsoft.DirectX;

namespace TorvoZa
{
	/// <summary>
	/// Property grid editor for Vector3 values.
	/// </summary>
	public class Vector3InkEditor : UITypeEditor
	{
		public override object EditValue (System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IWindowsFormsEditorService editorService = (IWindowsFormsEditorService) provider.
				GetService (typeof (IWindowsFormsEditorService));
			if (editorService != null)
			{
				Vector3InkerEditorControl ctrl = new Vector3InkerEditorControl ();
				ctrl.Vector = (Vector3) value;
				editorService.ShowDialog (ctrl);
				return ctrl.Vector;
			}
			return value;
		}

		public override UITypeEditorEditStyle GetEditStyle (System.ComponentModel.ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}
	}
}
