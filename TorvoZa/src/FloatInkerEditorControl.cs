using System;

namespace TorvoZa
{
	/// <summary>
	/// Modal dialog that edits a float, shown by FloatInkEditor.
	/// </summary>
	public class FloatInkerEditorControl : StringInkerEditorControl
	{
		/// <summary>
		/// The value; text that is not a number throws FormatException when read.
		/// </summary>
		public float X
		{
			get {return float.Parse (this.Value);}
			set {this.Value = value.ToString ();}
		}
	}
}
