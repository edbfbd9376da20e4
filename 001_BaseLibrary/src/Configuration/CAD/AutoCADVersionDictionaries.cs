/*
 * Static lookup tables used by AutoCADVersionInfo. One maps a year substring of an installation
 * folder name to an AutoCADVersion value, and one maps that value to the release string for a
 * registry path. The other two hold the signature and the version prefix that are joined into a
 * product id for versions up to ACAD_2016.
 */
using System.Collections.Generic;

namespace BaseLibrary.Configuration.CAD
{
	internal static class AutoCADVersionDictionaries
	{
		/// <summary>
		/// Keys are matched with Contains against the folder name, not by equality, so a folder
		/// name holding several year strings matches whichever entry the enumeration reaches first.
		/// </summary>
		public static Dictionary<string, AutoCADVersion> VersionDict = new Dictionary<string, AutoCADVersion>{
			{ "2010", AutoCADVersion.ACAD_2010 },
			{ "2011", AutoCADVersion.ACAD_2011 },
			{ "2012", AutoCADVersion.ACAD_2012 },
			{ "2013", AutoCADVersion.ACAD_2013 },
			{ "2014", AutoCADVersion.ACAD_2014 },
			{ "2015", AutoCADVersion.ACAD_2015 },
			{ "2016", AutoCADVersion.ACAD_2016 },
			{ "2017", AutoCADVersion.ACAD_2017 },
			{ "2018", AutoCADVersion.ACAD_2018 },
			{ "2019", AutoCADVersion.ACAD_2019 },
			{ "2020", AutoCADVersion.ACAD_2020 },
			{ "2021", AutoCADVersion.ACAD_2021 },
			{ "2022", AutoCADVersion.ACAD_2022 },
			{ "2023", AutoCADVersion.ACAD_2023 },
			{ "2024", AutoCADVersion.ACAD_2024 },
		};

		/// <summary>
		/// ACAD_2018 maps to "22.0", which GetProductId places into the registry path as R22.0.
		/// </summary>
		public static Dictionary<AutoCADVersion, string> ReleaseNumberDict = new Dictionary<AutoCADVersion, string>{
			{ AutoCADVersion.ACAD_2010, "18.0" },
			{ AutoCADVersion.ACAD_2011, "18.1" },
			{ AutoCADVersion.ACAD_2012, "18.2" },
			{ AutoCADVersion.ACAD_2013, "19.0" },
			{ AutoCADVersion.ACAD_2014, "19.1" },
			{ AutoCADVersion.ACAD_2015, "20.0" },
			{ AutoCADVersion.ACAD_2016, "20.1" },
			{ AutoCADVersion.ACAD_2017, "21.0" },
			{ AutoCADVersion.ACAD_2018, "22.0" },
			{ AutoCADVersion.ACAD_2019, "23.0" },
			{ AutoCADVersion.ACAD_2020, "23.1" },
			{ AutoCADVersion.ACAD_2021, "24.0" },
			{ AutoCADVersion.ACAD_2022, "24.1" },
			{ AutoCADVersion.ACAD_2023, "24.2" },
			{ AutoCADVersion.ACAD_2024, "24.3" },
		};

		/// <summary>
		/// Keys are matched as substrings of the folder name. The shortest key is contained in
		/// every other key, so for such folders the chosen value depends on which entry the
		/// enumeration reaches first.
		/// </summary>
		public static Dictionary<string, string> ProductIdDict = new Dictionary<string, string>{
			{ "AutoCAD Civil 3D", "000" },
			{ "AutoCAD Map 3D", "002" },
			{ "AutoCAD Architecture", "004" },
			{ "AutoCAD Mechanical", "005" },
			{ "AutoCAD MEP", "006" },
			{ "AutoCAD Electrical", "007" },
			{ "AutoCAD P&ID", "016" },
			{ "AutoCAD Plant 3D", "017" },
			{ "AutoCAD", "001" },
		};

		/// <summary>
		/// Prepended to the signature for versions up to ACAD_2016: ACAD_2015 with signature "002"
		/// gives "E002". Later versions have entries, but GetProductId reads their id from the
		/// registry instead.
		/// </summary>
		public static Dictionary<AutoCADVersion, string> ProductIdPrefixDict = new Dictionary<AutoCADVersion, string>{
			{ AutoCADVersion.ACAD_2010, "8" },
			{ AutoCADVersion.ACAD_2011, "9" },
			{ AutoCADVersion.ACAD_2012, "A" },
			{ AutoCADVersion.ACAD_2013, "B" },
			{ AutoCADVersion.ACAD_2014, "D" },
			{ AutoCADVersion.ACAD_2015, "E" },
			{ AutoCADVersion.ACAD_2016, "F" },
			{ AutoCADVersion.ACAD_2017, "0" },
			{ AutoCADVersion.ACAD_2018, "1" },
			{ AutoCADVersion.ACAD_2019, "2" },
			{ AutoCADVersion.ACAD_2020, "3" },
			{ AutoCADVersion.ACAD_2021, "4" },
			{ AutoCADVersion.ACAD_2022, "5" },
			{ AutoCADVersion.ACAD_2023, "6" },
			{ AutoCADVersion.ACAD_2024, "7" },
		};
	}
}
