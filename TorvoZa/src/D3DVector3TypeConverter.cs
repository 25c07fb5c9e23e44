using System;
using System.ComponentModel;
using System.Globalization;
using Microsoft.DirectX;

namespace TorvoZa
{
	/// <summary>
	/// Shows a Vector3 in the property grid as the text "x, y, z" and reads it back.
	/// </summary>
	public class D3DVector3TypeConverter : TypeConverter
	{
		public override bool CanConvertFrom (ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof (string) || base.CanConvertFrom (context, sourceType);
		}

		/// <summary>
		/// The numbers are read with a decimal point whatever the culture, since the comma
		/// separates them.
		/// </summary>
		public override object ConvertFrom (ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			if (text == null)
			{
				return base.ConvertFrom (context, culture, value);
			}
			string[] parts = text.Split (',');
			return new Vector3 (float.Parse (parts [0], CultureInfo.InvariantCulture),
				float.Parse (parts [1], CultureInfo.InvariantCulture),
				float.Parse (parts [2], CultureInfo.InvariantCulture));
		}

		public override object ConvertTo (ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof (string) && value is Vector3)
			{
				Vector3 v = (Vector3) value;
				return String.Format (CultureInfo.InvariantCulture, "{0}, {1}, {2}", v.X, v.Y, v.Z);
			}
			return base.ConvertTo (context, culture, value, destinationType);
		}
	}
}
