/*
 * Holds a trip's waypoints, fills them from a text import file and writes patch and CYG data to a
 * comma-separated file. Import collects every waypoint in a temporary list before touching the
 * collection, so a file that fails to parse leaves the current waypoints as they were.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using Microsoft.DirectX;
using System.Text;
using System.IO;

namespace TorvoZa
{
	/// <summary>
	/// A tour over a set of waypoints.
	/// </summary>
	public class FieldTrip
	{
		#region Private Variables
		private WaypointCollection waypoints = new WaypointCollection ();		
		#endregion
		#region Attributes - Properties
		
		/// <summary>
		/// Collection of Waypoints that this tour visits.
		/// </summary>
		public WaypointCollection Waypoints
		{
			get {return this.waypoints;}
			set {this.waypoints = value;}
		}

		#endregion

		/// <summary>
		/// Replace the waypoints with those read from an import file.
		/// </summary>
		/// <param name="filename">The file to import.</param>
		public void BuildFromImportFile (String filename)
		{
			string _strLineFromFile;
			ArrayList _arrWaypoints = new ArrayList ();//create a temporary container of waypoint objects
			// Counts every physical line from 1, comments and blanks included, so the error dialog
			// names the file line that failed.
			int _lineCounter = 1;
			StreamReader _srReturnFile = null;
			
			try
			{
				_srReturnFile = new StreamReader (filename);			
				// Counts only created waypoints: with lines '# notes', '' and '1.5, 2.5, marsh',
				// the third becomes waypoint 1 with habitat marsh and, having no name field, the
				// name 1.
				int _wpCounter = 1;//the waypointId for the imported line
				bool _commentLine = false;
				bool _waypointLine = false;
				while ((_strLineFromFile = _srReturnFile.ReadLine ())!= null)
				{
					//if a comment line, then just take it out.				
					_commentLine = Regex.IsMatch (_strLineFromFile, Waypoint.REGEX_IMPORT_COMMENT) || 
						Regex.IsMatch (_strLineFromFile, Waypoint.REGEX_WHITESPACE_EMPTYLINE);
					_waypointLine = Regex.IsMatch (_strLineFromFile, Waypoint.REGEX_IMPORT_LINE);
					
					// Comment and blank lines are skipped even if they also match the waypoint
					// pattern; any other line, such as '3, 4' whose numbers lack the decimal point
					// the float pattern needs, aborts the import.
					if (!_commentLine && _waypointLine)
					{
						Waypoint _waypoint = new Waypoint (_strLineFromFile, _wpCounter);						
						_arrWaypoints.Add (_waypoint);
						_wpCounter++;	 //bump the number only	if a Waypoint was  created				
					}
					else if (!_commentLine && !_waypointLine)
					{
						throw (new FieldTripImportFileLineCorruptException ());
					}
					_lineCounter++;
				}//close while
				_srReturnFile.Close ();			
				// Reached only when every line parsed; the old waypoints are replaced in file
				// order.
				this.waypoints.Clear ();
				for (int i = 0; i < _arrWaypoints.Count; i++)
				{
					this.waypoints.Add ((Waypoint) _arrWaypoints [i]);
				}			
			}
			catch (FieldTripImportFileLineCorruptException)
			{
				MessageBox.Show 
					("Bad waypoint line (" + _lineCounter + ") while importing file (" +	filename + "). Please edit the file and try again.",
					"Import File Error",
					MessageBoxButtons.OK,
					MessageBoxIcon.Error);
			}
			catch (Exception)
			{			
				// Other failures, such as a missing file or a number the Waypoint constructor
				// cannot parse, show this generic message.
				MessageBox.Show 
					("Error of unknown type while importing file (" +	filename + ").",
					"Import File Error",
					MessageBoxButtons.OK,
					MessageBoxIcon.Error);
			}
			finally
			{
				if (_srReturnFile != null)
				{
					_srReturnFile.Close ();
				}
			}
		}

		public void ExportToFile (String filename)
		{
			StringBuilder _stbExportFileBuf = new StringBuilder ();
			// Emits one row per CYG, so a waypoint without patches or a patch without CYGs adds no
			// row; every field ends in a comma, the last one too.
			foreach (Waypoint _waypoint in this.waypoints)
			{
				foreach (PlantPatch _pp in _waypoint.PlantPatches)
				{
					foreach (CurrentYearGrowth _cyg in _pp.Cygs)
					{
						_stbExportFileBuf.Append (_waypoint.Latitude + ",");
						_stbExportFileBuf.Append (_waypoint.Longitude + ",");
						_stbExportFileBuf.Append (_waypoint.Habitat + ",");
						_stbExportFileBuf.Append (_waypoint.Name + ",");
						_stbExportFileBuf.Append (_pp.Name + ",");
						_stbExportFileBuf.Append (_pp.Species + ",");
						_stbExportFileBuf.Append (_pp.Distance + ",");
						_stbExportFileBuf.Append (_pp.Bearing + ",");
						_stbExportFileBuf.Append (_pp.LongAxisDiameter + ",");
						_stbExportFileBuf.Append (_pp.ShortAxisDiameter + ",");
						_stbExportFileBuf.Append (_cyg.DistanceFromReferencePoint + ",");
						_stbExportFileBuf.Append (_cyg.Length + ",");
						_stbExportFileBuf.Append (Environment.NewLine);
					}
				}
			}
			// The file is opened only after the whole text is built, and an existing file is
			// overwritten.
			StreamWriter _csvOut = new StreamWriter (filename);
			try
			{
				_csvOut.Write (_stbExportFileBuf.ToString ());
			}
			finally
			{
				_csvOut.Close ();
			}
		}//ExportToFile
	}
}
