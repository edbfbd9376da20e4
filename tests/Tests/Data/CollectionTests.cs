/*
 * Exercises BaseLibrary's collection helpers: drainage-area lists parsed from a delimited string
 * and turned into an SQL value list, membership and adjacent-run extensions, arrays and matrices
 * with their own index bounds, and small dictionary, list and property-bag utilities. Each fact
 * builds its own data, and the one that queries SQLite uses a fresh directory from TestFiles, so
 * no fact depends on another.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BaseLibrary.Database;
using BaseLibrary.DataStructures;
using BaseLibrary.Extensions;
using Xunit;

namespace Tests.Data
{
    public class CollectionTests
    {
        [Fact]
        public void DrainageAreasRoundTripAndSelectRows()
        {
            // The names are separated by runs of "@", and the expected result shows that empty
            // segments are dropped, leaving two names.
            var areas = new DrainageAreaCollection("Nord@@@@@@O'Hara@@@");
            Assert.Equal(new[] { "Nord", "O'Hara" }, areas.GetNames());
            // An array with a blank entry must serialise to the same string as the parsed
            // collection, so blank entries are skipped on this path too.
            Assert.Equal(areas.GetDrainageAreaString(), new DrainageAreaCollection(new[] { "Nord", " ", "O'Hara" }).GetDrainageAreaString());
            // "NORD" is found although the stored name is "Nord", so Contains ignores case.
            Assert.True(areas.Contains("NORD"));
            Assert.True(new DrainageAreaCollection("Gesamtes Einzugsgebiet").IsGlobalDrainageArea());
            Assert.False(areas.IsGlobalDrainageArea());
            // A list of only blank names is rejected instead of yielding an empty collection.
            Assert.Throws<ArgumentException>(() => new DrainageAreaCollection(new[] { " " }));

            using (var db = new SQLiteDatabaseConnection(Path.Combine(TestFiles.NewDirectory(), "Gebiete.rdbs")))
            {
                db.Open();
                db.ExecuteCommand("CREATE TABLE Gebiet (Name TEXT)");
                // The doubled quote stores one apostrophe; "Sued" is a row the collection does not
                // name.
                db.ExecuteCommand("INSERT INTO Gebiet VALUES ('Nord'), ('Sued'), ('O''Hara')");
                // The value list must quote both names and escape the apostrophe, or the IN clause
                // would not match them; SQLite returns COUNT as a long, hence 2L.
                Assert.Equal(2L, db.ExecuteScalar($"SELECT COUNT(*) FROM Gebiet WHERE Name IN ({areas.GetValueListForSQL()})"));
            }
        }

        [Fact]
        public void ExtensionsGroupRunsAndTestMembership()
        {
            Assert.True(3.IsIn(1, 2, 3));
            // A null candidate array gives false rather than throwing.
            Assert.False("a".IsIn((string[])null));
            Assert.True("A".IsIn(StringComparer.OrdinalIgnoreCase, "a", "b"));

            // A new group starts whenever the key changes, so "A3" forms a third group instead of
            // joining the first: keys A, B, A.
            var runs = new[] { "A1", "A2", "B1", "A3" }.GroupAdjacent(s => s[0]).ToList();
            Assert.Equal(new[] { 'A', 'B', 'A' }, runs.Select(g => g.Key));
            Assert.Equal(new[] { "A1", "A2" }, runs[0]);
            Assert.Empty(new string[0].GroupAdjacent(s => s));
        }

        [Fact]
        public void ArraysAndMatricesUseTheirOwnBounds()
        {
            // Valid indices run from 5 to 7, so 8 throws and 6 keeps its default 0.
            var array = new CustomArray<int>(5, 7);
            array[5] = 1;
            array[7] = 3;
            Assert.Throws<IndexOutOfRangeException>(() => array[8]);
            // Values keep their raw position, not their index: the raw slots [1, 0, 3] become
            // indices 1 to 3, and the added slot at index 4 is 0.
            array.ResizePreserve(1, 4);
            Assert.Equal(new[] { 1, 0, 3, 0 }, array.RawClone());
            // A lower bound above the upper bound is refused.
            Assert.Throws<ArgumentException>(() => array.Resize(2, 1));

            // Rows run from 1 to 2 and columns from -1 to 0.
            var matrix = new CustomMatrix<int>(1, 2, -1, 0);
            matrix[2, -1] = 5;
            // The clone is independent: SetAll(9) on the original leaves the copy's 5.
            CustomMatrix<int> copy = matrix.Clone();
            matrix.SetAll(9);
            Assert.Equal(5, copy[2, -1]);
            // As with the array, raw positions are kept: the 5 at raw cell (1, 0) stays there, and
            // the added third row is 0, giving three cells.
            copy.ResizePreserve(0, 2, 0, 0);
            Assert.Equal(new[,] { { 0 }, { 5 }, { 0 } }, copy.RawClone());
            Assert.Equal(3, copy.Size());
        }

        [Fact]
        public void DictionaryListAndBagHelpers()
        {
            // "b" is in both dictionaries with the same value and is merged once; the same key
            // with a different value throws.
            var merged = DictionaryTools.Merge(new Dictionary<string, int> { ["a"] = 1, ["b"] = 2 }, new Dictionary<string, int> { ["b"] = 2, ["c"] = 3 });
            Assert.Equal(new[] { "a", "b", "c" }, merged.Keys.OrderBy(k => k));
            Assert.Throws<ArgumentException>(() => DictionaryTools.Merge(new Dictionary<string, int> { ["a"] = 1 }, new Dictionary<string, int> { ["a"] = 2 }));

            var list = new List<int> { 0, 1, 2, 3, 4 };
            // SubList takes a start and a count, clips a count past the end ({3, 4} from start 3,
            // count 9), and runs to the end when no count is given.
            Assert.Equal(new[] { 1, 2 }, ListTools.SubList(list, 1, 2));
            Assert.Equal(new[] { 3, 4 }, ListTools.SubList(list, 3, 9));
            Assert.Equal(new[] { 2, 3, 4 }, ListTools.SubList(list, 2));
            // RemoveRange(1, 2) drops indices 1 and 2; without a count it removes everything from
            // the start index on.
            ListTools.RemoveRange(list, 1, 2);
            Assert.Equal(new[] { 0, 3, 4 }, list);
            ListTools.RemoveRange(list, 1);
            Assert.Equal(new[] { 0 }, list);

            // Property names ignore case, and a missing one throws rather than returning null.
            var bag = new PropertyBag { ["Tiefe"] = 2.5 };
            Assert.True(bag.ContainsProperty("TIEFE"));
            Assert.Equal(2.5, bag["tiefe"]);
            Assert.Throws<KeyNotFoundException>(() => bag["Breite"]);
            // Every call with the same type argument returns the same object.
            Assert.Same(GlobalInstance<List<int>>.GetInstance(), GlobalInstance<List<int>>.GetInstance());
        }
    }
}
