/*
 * Template for editing two path lists, support file paths and trusted paths. Subclasses supply the
 * read and write methods; the shared helpers read the whole list, change it in memory and write it
 * back in full. Path matching ignores case under the current culture.
 */
using System;
using System.Collections.Generic;

namespace BaseLibrary.Configuration.CAD
{
	public abstract class CADConfiguration
	{
		protected CADConfiguration()
		{}

		public void RemoveSupportFilesPaths(IEnumerable<string> paths)
		{
			RemovePathsInternal(ReadSupportFilesPaths, WriteSupportFilesPaths, paths);
		}

		public void AddSupportFilesPaths(IEnumerable<string> paths)
		{
			AddPathsInternal(ReadSupportFilesPaths, WriteSupportFilesPaths, paths);
		}

		public void RemoveTrustedPaths(IEnumerable<string> paths)
		{
			RemovePathsInternal(ReadTrustedPaths, WriteTrustedPaths, paths);
		}

		public void AddTrustedPaths(IEnumerable<string> paths)
		{
			AddPathsInternal(ReadTrustedPaths, WriteTrustedPaths, paths);
		}

		private void RemovePathsInternal(Func<List<string>> readPaths, Action<List<string>> writePaths, IEnumerable<string> pathsToRemove)
		{
			var indexList = new List<int>();

			var paths = readPaths();

			foreach (var path in pathsToRemove) {
				var index = GetPathIndex(paths, path);
				// Repeated requests, including ones that differ only in case, collapse to a single
				// index.
				if (index != -1 && !indexList.Contains(index)) {
					indexList.Add(index);
				}
			}

			// reverse sort indexList so when removing an item from the paths list
			// the following indexes are not changed
			indexList.Sort();
			// Paths [a, b, c] with removals {C, a} give indexes [2, 0]. Removing 2 first keeps
			// index 0 pointing at a, which leaves [b].
			indexList.Reverse();

			indexList.ForEach(i => paths.RemoveAt(i));

			// The list is written back even when nothing was removed.
			writePaths(paths);
		}

		private void AddPathsInternal(Func<List<string>> readPaths, Action<List<string>> writePaths, IEnumerable<string> pathsToAdd)
		{
			var paths = readPaths();
			foreach (var path in pathsToAdd) {
				// Because paths grows inside the loop, a path repeated in the input is added only
				// once.
				if (!DoesContainPath(paths, path)) {
					paths.Add(path);
				}
			}
			writePaths(paths);
		}

		private bool DoesContainPath(List<string> paths, string path)
		{
			return GetPathIndex(paths, path) != -1;
		}

		private int GetPathIndex(List<string> paths, string path)
		{
			for (var i = 0; i < paths.Count; i++) {
				if (paths[i].Equals(path, StringComparison.CurrentCultureIgnoreCase)) {
					return i;
				}
			}
			return -1;
		}

		protected abstract List<string> ReadSupportFilesPaths();
		protected abstract void WriteSupportFilesPaths(List<string> paths);

		protected abstract List<string> ReadTrustedPaths();
		protected abstract void WriteTrustedPaths(List<string> paths);
	}
}
