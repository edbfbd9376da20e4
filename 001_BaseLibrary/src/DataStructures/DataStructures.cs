using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace BaseLibrary.DataStructures
{
    /// <summary>
    /// An array whose indices run from LowerBound to UpperBound, both inclusive, mapped onto a
    /// zero-based array.
    /// </summary>
    [DebuggerDisplay("Type: {typeof(T)} | Size: {Size()}")]
    public class CustomArray<T>
    {
        #region Properties

        //The range of allowable indices. This is an immutable range, which is determined at construction.

        public int LowerBound { get; private set; }
        public int UpperBound { get; private set; }

        #endregion

        #region Member variables

        private T[] array; //The data being stored.

        /// <summary>
        /// Despite the comment, the offset is subtracted from a user index. For bounds 5..7, index
        /// 6 is stored at 1.
        /// </summary>
        private int offset; //The amount added to a user index to get the actual internal index.

        #endregion

        #region Private

        private void Allocate(int lowerBound, int upperBound)
        {
            if (lowerBound > upperBound)
            {
                // Equal bounds are allowed and give one element. A span wider than int can hold
                // overflows the size calculation.
                throw new ArgumentException("Lower bound must be smaller than the upper bound");
            }

            // Set read only variables
            LowerBound = lowerBound;
            UpperBound = upperBound;

            // Set offset and allocate array
            offset = lowerBound;
            // Allocating discards the old contents, which is why ResizePreserve copies first.
            array = new T[upperBound - lowerBound + 1];
        }

        #endregion

        #region Public

        /// <summary>
        /// Creates an instance with the specified LowerBound and UpperBound.
        /// </summary>
        /// <param name="lowerBound">LowerBound is the smallest valid index to return.</param>
        /// <param name="upperBound">UpperBound is the largest valid index to return.</param>
        /// <exception cref="ArgumentException">Raised if lowerBound is larger than upperBound.</exception>
        public CustomArray(int lowerBound, int upperBound)
        {
            Allocate(lowerBound, upperBound);
        }

        /// <summary>
        /// Accesses the value at index i.
        /// </summary>
        /// <param name="index">Index into the array. Note that index can be any integer, but must be within range or a runtime error will occur.</param>
        /// <value>Item value.</value>
        /// <exception cref="IndexOutOfRangeException">Raised if index is outside the allowable range for the instance.</exception>
        public T this[int index]
        {
            // An index outside the bounds maps outside the backing array and throws
            // IndexOutOfRangeException there.
            get { return array[index - offset]; }
            set { array[index - offset] = value; }
        }

        /// <summary>
        /// Acts like an Array like: array.Size().
        /// </summary>
        public int Size()
        {
            return array.Length;
        }

        /// <summary>
        /// Assigns 'this' array all the values in arr.
        /// </summary>
        /// <param name="arr">The array to be copied. The element at arr[0] will be copied to arr[Lowerbound], etc.</param>
        public void Assign(T[] arr)
        {
            // Copies by position from the start, so arr[0] goes to LowerBound. Extra source items
            // are ignored and extra slots keep their values.
            var count = Math.Min(array.Length, arr.Length);
            for (var i = 0; i < count; ++i)
            {
                array[i] = arr[i];
            }
        }

        /// <summary>
        /// Assigns 'this' array to all the values in arr.
        /// </summary>
        /// <param name="arr">The array to be copied.</param>
        public void Assign(CustomArray<T> arr)
        {
            Assign(arr.array);
        }

        /// <summary>
        /// Creates a deep copy of 'this' array.
        /// </summary>
        /// <returns>A new CustomArray with exactly the same bounds and values.</returns>
        public CustomArray<T> Clone()
        {
            var cpy = new CustomArray<T>(LowerBound, UpperBound);
            cpy.Assign(array);
            return cpy; // Copy on return will have minimal performance impact since this method isn't called very often, and our array is usually small
        }

        /// <summary>
        /// Creates a deep copy of the underlying array of 'this'.
        /// </summary>
        /// <returns>A C# array with exactly the values of this CustomMatrix.</returns>
        public T[] RawClone()
        {
            var copy = new T[array.Length];
            array.CopyTo(copy, 0);
            return copy;
        }

        /// <summary>
        /// Sets all values in the array to the specified element.
        /// </summary>
        /// <param name="element">Value copied into every index in the array.</param>
        public void SetAll(T element)
        {
            for (var i = 0; i < array.Length; ++i)
            {
                array[i] = element;
            }
        }

        /// <summary>
        /// Sets all values in the array to the default value defined by the Type parameter.
        /// </summary>
        public void SetToDefault()
        {
            SetAll(default(T));
        }

        /// <summary>
        /// Resizes a new array with the specified bounds. New values will use the default values according to the Type parameter. All old data is lost.
        /// </summary>
        /// <param name="lowerBound">The new lower bound of our array. All lookups must now be no smaller than this value.</param>
        /// <param name="upperBound">The new upper bound of our array. All lookups must now be under this value.</param>
        public void Resize(int lowerBound, int upperBound)
        {
            Allocate(lowerBound, upperBound);
        }

        /// <summary>
        /// Resizes a new array with the specified bounds. New values will use the default values according to the Type parameter, and old data is copied in at array start. 
        /// </summary>
        /// <param name="lowerBound">The new lower bound of our array. All lookups must now be no smaller than this value.</param>
        /// <param name="upperBound">The new upper bound of our array. All lookups must now be under this value.</param>
        public void ResizePreserve(int lowerBound, int upperBound)
        {
            var copy = new T[array.Length];
            // The snapshot must be taken before Allocate replaces the array.
            array.CopyTo(copy, 0); // We are going to use CopyTo to do the copying, which is very fast
            Allocate(lowerBound, upperBound);
            // Data is kept by position, not by index, so changing only the lower bound shifts the
            // logical indices of every element.
            Assign(copy);
        }

        #endregion
    }

    /// <summary>
    /// A two-dimensional version of CustomArray, with inclusive row and column bounds and offsets
    /// subtracted on access.
    /// </summary>
    [DebuggerDisplay("Type: {typeof(T)} | Rows: {NumRows()} | Cols: {NumCols()}")]
    public class CustomMatrix<T>
    {
        #region Properties

        //The ranges of allowable indices. These are immutable property, which are determined at construction.
        public int LowerBoundRow { get; private set; }
        public int UpperBoundRow { get; private set; }
        public int LowerBoundCol { get; private set; }
        public int UpperBoundCol { get; private set; }

        #endregion

        #region Member variables

        private T[,] matrix; //The data being stored

        // We can input arbitrary ranges for rows and columns, and we need to convert that range to a 0-based system for our C# matrix.
        // These are the conversion factors.
        private int rowOffset; //The amount added to a user index to get the actual internal index for a row.
        private int colOffset; //The amount added to a user index to get the actual internal index for a column.

        #endregion

        #region Private

        private void Allocate(int lowerBoundRow, int upperBoundRow, int lowerBoundCol, int upperBoundCol)
        {
            if (lowerBoundRow > upperBoundRow || lowerBoundCol > upperBoundCol)
            {
                throw new ArgumentException("Lower bounds must be smaller than the upper bounds");
            }

            // Set read only variables
            LowerBoundRow = lowerBoundRow;
            UpperBoundRow = upperBoundRow;
            LowerBoundCol = lowerBoundCol;
            UpperBoundCol = upperBoundCol;

            // Set offset
            rowOffset = lowerBoundRow;
            colOffset = lowerBoundCol;

            // Allocate array
            matrix = new T[upperBoundRow - lowerBoundRow + 1, upperBoundCol - lowerBoundCol + 1];
        }

        #endregion

        /// <summary>
        /// Creates an instance with the specified bounds.
        /// </summary>
        /// <param name="lowerBoundRow">LowerBoundRow is the smallest valid row index to return.</param>
        /// <param name="upperBoundRow">UpperBoundRow is the largest valid row index to return.</param>
        /// <param name="lowerBoundCol">LowerBoundCol is the smallest valid column index to return.</param>
        /// <param name="upperBoundCol">UpperBoundCol is the largest valid column index to return.</param>
        public CustomMatrix(int lowerBoundRow, int upperBoundRow, int lowerBoundCol, int upperBoundCol)
        {
            Allocate(lowerBoundRow, upperBoundRow, lowerBoundCol, upperBoundCol);
        }

        /// <summary>
        /// Accesses the value at <paramref name="row"/>, <paramref name="col"/>.
        /// </summary>
        /// <param name="row">Row index into the matrix. Note that index can be any integer, but must be within range or a runtime error will occur.</param>
        /// <param name="col">Column index into the matrix. Note that index can be any integer, but must be within range or a runtime error will occur.</param>
        /// <value>Item value.</value>
        public T this[int row, int col]
        {
            get { return matrix[row - rowOffset, col - colOffset]; }
            set { matrix[row - rowOffset, col - colOffset] = value; }
        }

        /// <summary>
        /// Acts like a Matrix like: matrix.Size()
        /// </summary>
        public int Size()
        {
            // This is rows times columns.
            return matrix.Length;
        }

        /// <summary>
        /// Acts like a Matrix like: matrix.NumRows()
        /// </summary>
        public int NumRows()
        {
            return (UpperBoundRow - LowerBoundRow + 1);
        }

        /// <summary>
        /// Acts like a Matrix like: matrix.NumCols()
        /// </summary>
        public int NumCols()
        {
            return (UpperBoundCol - LowerBoundCol + 1);
        }

        /// <summary>
        /// Assigns 'this' matrix all the values in m.
        /// </summary>
        /// <param name="m">The matrix to be copied. The element at Matrix[0,0] will be copied to Matrix[Lowerbound Row, LowerBound Col], etc.</param>
        public void Assign(T[,] m)
        {
            // Copies the overlapping top-left block by position; cells outside the overlap keep
            // their current values.
            for (var rows = 0; rows < Math.Min(NumRows(), m.GetUpperBound(0) + 1); ++rows)
            {
                for (var cols = 0; cols < Math.Min(NumCols(), m.GetUpperBound(1) + 1); ++cols)
                {
                    matrix[rows, cols] = m[rows, cols];
                }
            }
        }

        /// <summary>
        /// Assigns 'this' matrix all the values in m.
        /// </summary>
        /// <param name="m">The matrix to be copied.</param>
        public void Assign(CustomMatrix<T> m)
        {
            for (var rows = 0; rows < Math.Min(NumRows(), m.NumRows()); ++rows)
            {
                for (var cols = 0; cols < Math.Min(NumCols(), m.NumCols()); ++cols)
                {
                    // Reads the other matrix's private storage directly, so its bounds are
                    // irrelevant and only the positions matter.
                    matrix[rows, cols] = m.matrix[rows, cols];
                }
            }
        }

        /// <summary>
        /// Creates a deep copy of 'this' matrix.
        /// </summary>
        /// <returns>A new DataStructures.CustomMatrix with exactly the same bounds and values.</returns>
        public CustomMatrix<T> Clone()
        {
            var cpy = new CustomMatrix<T>(LowerBoundRow, UpperBoundRow, LowerBoundCol, UpperBoundCol);
            cpy.Assign(matrix);
            return cpy; // Copy on return will have minimal performance impact since this method isn't called very often, and our matrices are usually small
        }

        /// <summary>
        /// Creates a deep copy of the underlying matrix array of 'this'.
        /// </summary>
        /// <returns>A C# matrix with exactly the values of this CustomMatrix.</returns>
        public T[,] RawClone()
        {
            // Returns the backing array of a fresh clone, so callers never share storage with this
            // instance.
            return Clone().matrix;
        }

        /// <summary>
        /// Sets all values in the matrix to the specified element.
        /// </summary>
        /// <param name="element">Values copied into every index in the matrix.</param>
        public void SetAll(T element)
        {
            for (var rows = 0; rows < NumRows(); ++rows)
            {
                for (var cols = 0; cols < NumCols(); ++cols)
                {
                    matrix[rows, cols] = element;
                }
            }
        }

        /// <summary>
        /// Sets all values in the matrix to the default value defined by the Type parameter.
        /// </summary>
        public void SetToDefault()
        {
            SetAll(default(T));
        }

        /// <summary>
        /// Resizes a new matrix with the specified bounds. New values will use the default values according to the Type parameter, and old data is lost.
        /// </summary>
        /// <param name="lowerBoundRow">The new lower bound of our matrix rows. All lookups must now be no smaller than this value.</param>
        /// <param name="upperBoundRow">The new upper bound of our matrix rows. All lookups must now be under this value.</param>
        /// <param name="lowerBoundCol">The new lower bound of our matrix columns. All lookups must now be no smaller than this value.</param>
        /// <param name="upperBoundCol">The new upper bound of our matrix columns. All lookups must now be under this value.</param>
        public void Resize(int lowerBoundRow, int upperBoundRow, int lowerBoundCol, int upperBoundCol)
        {
            Allocate(lowerBoundRow, upperBoundRow, lowerBoundCol, upperBoundCol);
        }

        /// <summary>
        /// Resizes a new matrix with the specified bounds. New values will use the default values according to the Type parameter, and old data is copied in at matrix start.
        /// </summary>
        /// <param name="lowerBoundRow">The new lower bound of our matrix rows. All lookups must now be no smaller than this value.</param>
        /// <param name="upperBoundRow">The new upper bound of our matrix rows. All lookups must now be under this value.</param>
        /// <param name="lowerBoundCol">The new lower bound of our matrix columns. All lookups must now be no smaller than this value.</param>
        /// <param name="upperBoundCol">The new upper bound of our matrix columns. All lookups must now be under this value.</param>
        public void ResizePreserve(int lowerBoundRow, int upperBoundRow, int lowerBoundCol, int upperBoundCol)
        {
            // A full clone is taken first, because Allocate drops the current matrix.
            var copy = Clone();
            Allocate(lowerBoundRow, upperBoundRow, lowerBoundCol, upperBoundCol);
            Assign(copy);
        }
    }

    public static class DictionaryTools
    {
        /// <summary>
        /// Merges two <code>Dictionary</code>s into a new <code>Dictionary</code>.
        /// </summary>
        /// <typeparam name="T">Type of the key in the key-value-pairs</typeparam>
        /// <typeparam name="K">Type of the value in the key-value-pairs</typeparam>
        /// <param name="lhs">The first <code>Dictionaruy</code> to merge.</param>
        /// <param name="rhs">The second <code>Dictionary</code> to merge.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentException">A key-value-pair from the first and second <code>Dictionary</code> has the same key.</exception>
        public static Dictionary<T, K> Merge<T, K>(Dictionary<T, K> lhs, Dictionary<T, K> rhs)
        {
            // Union removes whole pairs that are equal in both key and value, so an identical
            // entry in both is kept once. The same key with different values reaches Add twice and
            // throws ArgumentException.
            var union = lhs.Union(rhs);
            // Count enumerates the union once here, and the loop below enumerates it again.
            var result = new Dictionary<T, K>(union.Count());
            foreach (var kvp in union)
            {
                result.Add(kvp.Key, kvp.Value);
            }
            return result;
        }
    }

    public static class ListTools
    {
        /// <summary>
        /// generic method that returns the specified range of a <c>List</c>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="startIndex">The index to start from, inclusive.</param>
        /// <param name="count">The count to stop at, exclusive.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentOutOfRangeException">-1 assigned to startIndex or count.</exception>
        public static List<T> SubList<T>(List<T> list, int startIndex, int count)
        {
            var newList = new List<T>(count);

            // Stops after count items or at the end of the list, whichever comes first. A negative
            // count never reaches zero, so it copies to the end, but new List with a negative
            // capacity throws before that.
            for (var i = startIndex; (count != 0 && i < list.Count); ++i, --count)
            {
                newList.Add(list[i]);
            }

            return newList;
        }

        /// <summary>
        /// generic method that returns the specified range of a <c>List</c>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="startIndex">The index to start from, inclusive.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentOutOfRangeException">-1 assigned to startIndex.</exception>
        public static List<T> SubList<T>(List<T> list, int startIndex)
        {
            // A startIndex beyond Count gives a negative capacity and throws.
            var newList = new List<T>(list.Count - startIndex);

            for (var i = startIndex; i < list.Count; ++i)
            {
                newList.Add(list[i]);
            }

            return newList;
        }

        /// <summary>
        /// generic method that remove the specified range of a <c>List</c>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="startIndex">The index to start from, inclusive.</param>
        /// <param name="count">The count to stop at, exclusive.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentOutOfRangeException">-1 assigned to startIndex.</exception>
        public static void RemoveRange<T>(List<T> list, int startIndex, int count)
        {
            // Each RemoveAt shifts the tail down, so the same index is removed repeatedly. A
            // negative startIndex throws from RemoveAt unless count is 0 or the list is empty.
            for (; ((count != 0) && (startIndex < list.Count)); --count)
            {
                list.RemoveAt(startIndex);
            }
        }

        /// <summary>
        /// generic method that remove the specified range of a <c>List</c>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="startIndex">The index to start from, inclusive.</param>
        /// <returns></returns>
        public static void RemoveRange<T>(List<T> list, int startIndex)
        {
            // A null list or negative start is ignored silently here, unlike the overload that
            // also takes a count.
            if (null == list || startIndex < 0)
                return;

            while (startIndex < list.Count)
            {
                list.RemoveAt(startIndex);
            }
        }
    }

    // This class acts like a hash table where the keys are strings.
    //
    // This bag is also iterable and indexable.
    public class PropertyBag : IEnumerable<KeyValuePair<string, object>>
    {
        #region Properties

        /// <summary>
        /// get all bag items as key/value pairs
        /// </summary>
        public IEnumerable<KeyValuePair<string, object>> Items => items.Skip(0);

        #endregion

        #region Private

        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (var pair in items)
                yield return pair;
        }

        #endregion

        #region Member variables

        private Dictionary<string, object> items;

        #endregion

        #region Public

        /// <summary>
        /// default constructor
        /// </summary>
        public PropertyBag()
            : this(StringComparer.CurrentCultureIgnoreCase)
        {
        }

        /// <summary>
        /// constructor with specified comparer for the internal dictionary
        /// </summary>
        /// <param name="comparer">the string comparer to use</param>
        public PropertyBag(IEqualityComparer<string> comparer)
        {
            items = new Dictionary<string, object>(comparer);
        }

        /// <summary>
        /// accesses the bag entry at key
        /// </summary>
        /// <param name="key">the property name</param>
        /// <value>the boxed property value</value>
        public object this[string key]
        {
            // Reading a missing key throws KeyNotFoundException; writing adds or overwrites it.
            get { return items[key]; }
            set { items[key] = value; }
        }

        public bool ContainsProperty(string key)
        {
            return items.ContainsKey(key);
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            foreach (var pair in items)
                yield return pair;
        }

        #endregion
    }
}
