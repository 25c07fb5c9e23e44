using System;
using Microsoft.DirectX;

namespace TorvoZa
{
	/// <summary>
	/// Modal dialog that edits a Vector3 as the text "x, y, z", shown by Vector3InkEditor.
	/// </summary>
	public class Vector3InkerEditorControl : StringInkerEditorControl
	{
		private static D3DVector3TypeConverter converter = new D3DVector3TypeConverter ();

		public Vector3 Vector
		{
			get {return (Vector3) converter.ConvertFromString (this.Value);}
			set {this.Value = converter.ConvertToString (value);}
		}
	}
}
