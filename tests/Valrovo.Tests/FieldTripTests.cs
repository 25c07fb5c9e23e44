/*
 * Exercises FieldTrip import and export against temporary files. It checks which import lines are
 * kept and how each waypoint is filled, what a failed import leaves behind, the one row written
 * per current-year growth, and that each typed collection refuses a foreign object. Tests in the
 * assembly run one at a time, because the error tests close every form the application has open.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using Microsoft.DirectX;
using TorvoZa;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Valrovo.Tests
{
	public class FieldTripTests
	{
		private static string WriteFile (string text)
		{
			string filename = Path.GetTempFileName ();
			File.WriteAllText (filename, text);
			return filename;
		}

		[Fact]
		public void ImportSkipsCommentAndBlankLinesAndNumbersEachWaypoint ()
		{
			FieldTrip trip = new FieldTrip ();
			trip.BuildFromImportFile (WriteFile (
				"# field trip\n\n  // ridge\n12.5, 34.0, Ridge, Sage\n   \n1.25,2.5\n3.5 , 4.5 , Flat\n"));

			// Only three of the seven lines hold data. A waypoint without a fourth field is named
			// by its one-based position, so the second and third waypoints get "2" and "3".
			Assert.Equal (3, trip.Waypoints.Count);
			Assert.Equal (12.5f, trip.Waypoints [0].Latitude);
			Assert.Equal (34.0f, trip.Waypoints [0].Longitude);
			Assert.Equal ("Ridge", trip.Waypoints [0].Habitat);
			Assert.Equal ("Sage", trip.Waypoints [0].Name);
			Assert.Equal (1.25f, trip.Waypoints [1].Latitude);
			Assert.Equal ("2", trip.Waypoints [1].Name);
			Assert.Equal ("Flat", trip.Waypoints [2].Habitat);
			Assert.Equal ("3", trip.Waypoints [2].Name);
			Assert.Empty (trip.Waypoints [2].PlantPatches);
		}

		[Fact]
		public void ImportOfABadLineShowsAnErrorAndKeepsTheWaypoints ()
		{
			FieldTrip trip = new FieldTrip ();
			trip.BuildFromImportFile (WriteFile ("1.5, 2.5, Ridge, Old\n"));
			int shown = 0;
			// The error is a modal MessageBox; a timer on this thread closes it.
			Timer closer = new Timer ();
			closer.Interval = 200;
			closer.Tick += delegate
			{
				foreach (Form form in new ArrayList (Application.OpenForms))
				{
					shown++;
					form.Close ();
				}
			};
			closer.Start ();
			// The import blocks here until the timer closes its message box.
			trip.BuildFromImportFile (WriteFile ("3.5, 4.5\n12, 34\n"));
			closer.Stop ();

			// Exactly one form was shown, and no line of the rejected file was added, not even the
			// first one, though the same two-field form was accepted in the previous test.
			Assert.Equal (1, shown);
			Assert.Single (trip.Waypoints);
			Assert.Equal ("Old", trip.Waypoints [0].Name);
		}

		[Fact]
		public void ExportWritesARowPerCygWithItsWaypointAndPatchFields ()
		{
			FieldTrip trip = new FieldTrip ();
			trip.BuildFromImportFile (WriteFile ("1.5, 2.5, Ridge, North\n3.5, 4.5\n"));
			PlantPatch patch = new PlantPatch ();
			patch.Name = "P1";
			patch.Species = "Artemisia tridentata";
			patch.Distance = 7;
			patch.Cygs = new CurrentYearGrowthCollection ();
			CurrentYearGrowth cyg = new CurrentYearGrowth ();
			cyg.TipPoint = new Vector3 (3, 4, 0);
			patch.Cygs.Add (cyg);
			patch.Cygs.Add (new CurrentYearGrowth ());
			trip.Waypoints [0].PlantPatches.Add (patch);
			string filename = Path.GetTempFileName ();

			trip.ExportToFile (filename);

			string[] rows = File.ReadAllLines (filename);
			// There is one row per cyg, and none for the second waypoint because it has no patch.
			// The number after the four zeros is 5 for the tip at (3,4,0) over an unset base, and
			// 0 for the empty cyg.
			Assert.Equal (2, rows.Length);
			Assert.Equal ("1.5,2.5,Ridge,North,P1,Artemisia tridentata,7,0,0,0,0,5,", rows [0]);
			Assert.Equal ("1.5,2.5,Ridge,North,P1,Artemisia tridentata,7,0,0,0,0,0,", rows [1]);
		}

		[Fact]
		public void TypedCollectionsRefuseAnotherType ()
		{
			IList[] collections = {new WaypointCollection (), new PlantPatchCollection (), new CurrentYearGrowthCollection ()};
			foreach (IList collection in collections)
			{
				Assert.Throws<ArgumentException> (delegate { collection.Add ("not a survey object"); });
			}
		}
	}
}
