/*
 * Gives the property grid a closed drop-down list of the four species below for
 * PlantPatch.Species: standard values are supported and exclusive, so the user picks one from the
 * list and cannot type other text.
 */
using System.ComponentModel;

namespace TorvoZa
{
	/// <summary>
	/// The species offered in the property grid for PlantPatch.Species.
	/// </summary>
	public class PlantPatchSpeciesStringConverter : StringConverter
	{
		private static string[] species = new string[] {
			"Artemisia tridentata",
			"Artemisia arbuscula",
			"Chrysothamnus viscidiflorus",
			"Purshia tridentata"};

		public override bool GetStandardValuesSupported (ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesExclusive (ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues (ITypeDescriptorContext context)
		{
			return new StandardValuesCollection (species);
		}
	}
}
