using System;

namespace BaseLibrary.ArcGIS
{
	/// <summary>
	/// Compares versions as up to three dot-separated parts, where missing parts count as 0.
	/// </summary>
	public class ArcGISProVersion
	{
		private const int MAJOR_MINOR_PATCH = 3;
		private const int MAJOR_MINOR = 2;

		private readonly string versionString;
		private readonly int[] versionNumbers;
		
		internal ArcGISProVersion(string verString)
		{
			versionString = verString;
			versionNumbers = ParseVersionNumber(versionString);
		}

		/// <summary>
		/// Compares major, minor and patch as one number, each part weighted by 1000.
		/// </summary>
		public bool IsMinimumVersion(string minVersion)
		{
			var minVersionNumbers = ParseVersionNumber(minVersion);
			return AggregateVersionNumber(versionNumbers, MAJOR_MINOR_PATCH) >= AggregateVersionNumber(minVersionNumbers, MAJOR_MINOR_PATCH);
		}

		public bool IsVersion(string verString)
		{
			var checkVersionNumbers = ParseVersionNumber(verString);

			// "3.1.*" compares major and minor only, so it matches 3.1.0 and 3.1.5. Without the
			// wildcard, "3.1" means 3.1.0.
			var majorMinorLength = (PatchNumberIsWildcard(verString)) ? MAJOR_MINOR : MAJOR_MINOR_PATCH;

			return AggregateVersionNumber(versionNumbers, majorMinorLength) == AggregateVersionNumber(checkVersionNumbers, majorMinorLength);
		}

		/// <summary>
		/// Turn a version number like { 1, 2, 3 } into { [1] * 1000000 + [2] * 1000 + [3] } = 1002003.
		/// </summary>
		/// <param name="versionNumbers">One of the values returned by ParseVersionNumber().</param>
		/// <param name="len">If versionNumbers is of size 3 (i.e. { major, minor, patch } == MAJOR_MINOR_PATCH), this must be 3, if versionNumbers is of size 2 (i.e. { major, minor }), this must be 2 (i.e. MAJOR_MINOR).</param>
		private int AggregateVersionNumber(int[] versionNumbers, int len = MAJOR_MINOR_PATCH)
		{
			var exp = len - 1;
			var comparisonNumber = 0;
			for (var i = 0; i < len; i++) {
				comparisonNumber += versionNumbers[i] * (int)Math.Pow(1000, exp);
				exp--;
			}
			return comparisonNumber;
		}

		/// <summary>
		/// Fewer than two parts throws. Parts beyond three are ignored, and a part that is not a
		/// number parses as 0.
		/// </summary>
		private int[] ParseVersionNumber(string version)
		{
			var verNumbers = new int[MAJOR_MINOR_PATCH] { 0, 0, 0 };
			var strVerNumbers = version.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
			var len = Math.Min(verNumbers.Length, strVerNumbers.Length);
			if (len < MAJOR_MINOR) {
				throw new ArgumentException(string.Format("Can't parse version: '{0}'", version), "version");
			}
			for (var i = 0; i < len; i++) {
				int.TryParse(strVerNumbers[i], out verNumbers[i]);
			}
			return verNumbers;
		}

		private bool PatchNumberIsWildcard(string version)
		{
			var strVerNumbers = version.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
			return strVerNumbers.Length == MAJOR_MINOR_PATCH && strVerNumbers[2].Trim() == "*";
		}

		public override string ToString()
		{
			return versionString;
		}
	}
}
