// Stand-in for Managed DirectX's DirectSound (Microsoft.DirectX.DirectSound.dll), a Windows-only
// sound host that no package registry serves. Nothing reaches a speaker: the buffer reads the
// wave header for its Format and keeps the position it last played from. Only the members that
// Valrovo calls are here.
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Microsoft.DirectX.DirectSound
{
	public enum CooperativeLevel { Priority }
	public enum BufferPlayFlags { Default }

	public class Device
	{
		public void SetCooperativeLevel (Control owner, CooperativeLevel level)
		{
		}
	}

	public class BufferDescription
	{
		public int BufferBytes;
	}

	public struct WaveFormat
	{
		public int AverageBytesPerSecond;
	}

	public class SecondaryBuffer
	{
		private WaveFormat format;
		private int currentPosition;
		/// <summary>
		/// The byte position the buffer last played from.
		/// </summary>
		public int PlayPosition = -1;

		/// <summary>
		/// Reads the RIFF wave header from the stream: chunks are skipped up to "fmt ".
		/// </summary>
		public SecondaryBuffer (Stream source, int length, BufferDescription description, Device parent)
		{
			BinaryReader reader = new BinaryReader (source, Encoding.ASCII);
			reader.ReadBytes (12); // "RIFF", size, "WAVE"
			while (new string (reader.ReadChars (4)) != "fmt ")
				reader.ReadBytes (reader.ReadInt32 ());
			reader.ReadBytes (12); // chunk size, format tag, channels, samples per second
			format.AverageBytesPerSecond = reader.ReadInt32 ();
		}

		public WaveFormat Format
		{
			get {return format;}
		}

		public void SetCurrentPosition (int newPosition)
		{
			currentPosition = newPosition;
		}

		public void Play (int priority, BufferPlayFlags flags)
		{
			PlayPosition = currentPosition;
		}
	}
}
