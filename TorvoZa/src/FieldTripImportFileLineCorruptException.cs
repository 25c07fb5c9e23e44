using System;

namespace TorvoZa
{
	/// <summary>
	/// Thrown while importing a field trip when a line is neither a comment, blank, nor a
	/// waypoint line.
	/// </summary>
	public class FieldTripImportFileLineCorruptException : ApplicationException
	{
	}
}
