using System;

namespace TorvoZa
{
	/// <summary>
	/// Property grid editor for Vector3 values, edited as the text "x, y, z".
	/// </summary>
	public class Vector3InkEditor : StringInkEditor
	{
		private static D3DVector3TypeConverter converter = new D3DVector3TypeConverter ();

		protected override string ToText (object value)
		{
			return converter.ConvertToString (value);
		}

		protected override object FromText (string text)
		{
			return converter.ConvertFromString (text);
		}
	}
}
