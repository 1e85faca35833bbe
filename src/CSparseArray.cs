using UnityEngine;
using System;

/// <summary>
/// SparseArrays map integers to Objects.  Unlike a normal array of Objects,
/// its indices can contain gaps.  SparseArray is intended to be more
/// memory-efficient than a HashMap,because it avoids auto-boxing keys and its
/// data structure doesn't rely on an extra entry object for each mapping.
/// 
/// <p>Note that this container keeps its mappings in an array data structure,
/// using a binary search to find keys. lookups are O(log n) once the object is
///  construction and appends are O(1) provided the keys are in ascending order.
/// Modifying a key (using setValueAt()) is O(1).
/// </p><p>
/// <b>Note:</b> this container is not suitable for holding more than 2^31.
/// </p>
/// 
/// </summary>
/// <typeparam name="E"></typeparam>
public class CSparseArray<E> where E : class
{
    /// <summary>
    /// Set when a slot is marked DELETED; gc() runs lazily before index-based access or growth.
    /// </summary>
    private bool mGarbage = false;

    /**
     * Creates a new CSparseArray containing no mappings.
     */
    public CSparseArray()
    {
        Init(10);
    }

    /**
     * Creates a new CSparseArray containing no mappings that will not
     * require any additional memory allocation to store the specified
     * number of mappings.
     */
    public CSparseArray(int initialCapacity)
    {
        Init(initialCapacity);
    }

    /// <summary>
    /// Sentinel kept in deleted slots so the key stays sorted in place until gc() packs the arrays.
    /// </summary>
    private static readonly object DELETED = new object();

    private void Init(int nCapacity)
    {
        nCapacity = IdealIntArraySize(nCapacity);

        mKeys = new int[nCapacity];
        mValues = new object[nCapacity];
        mSize = 0;
    }

    /**
     * Gets the Object mapped from the specified key, or <code>null</code>
     * if no such mapping has been made.
     */
    public E Get(int key)
    {

        return Get(key, null);
    }

    /**
     * Gets the Object mapped from the specified key, or the specified Object
     * if no such mapping has been made.
     */
    public E Get(int key, E valueIfKeyNotFound)
    {

        int i = BinarySearch(mKeys, 0, mSize, key);

        // A deleted slot still holds its key, so the search can hit it; it must read as missing.
        if (i < 0 || mValues[i] == DELETED)
        {

            return valueIfKeyNotFound;

        }

        else
        {

            return (E)mValues[i];

        }

    }

    /**
     * Removes the mapping from the specified key, if there was any.
     */
    public void Delete(int key)
    {

        int i = BinarySearch(mKeys, 0, mSize, key);

        if (i >= 0)
        {

            if (mValues[i] != DELETED)
            {

                mValues[i] = DELETED;

                mGarbage = true;

            }

        }

    }

    /**
     * Alias for {@link #Delete(int)}.
     */
    public void Remove(int key)
    {
        Delete(key);
    }

    /**
     * Removes the mapping at the given index.
     */
    public void RemoveAt(int index)
    {
        if (mValues[index] != DELETED)
        {
            mValues[index] = DELETED;
            mGarbage = true;
        }
    }

    /**
     * Remove dead entries.
     */
    private void gc()
    {
        // Packs the live entries forward in order, keeping the keys sorted, and nulls the vacated
        // value slots.
        int n = mSize;

        int o = 0;
        int[] keys = mKeys;
        object[] values = mValues;

        for (int i = 0; i < n; i++)
        {
            object val = values[i];

            if (val != DELETED)
            {
                if (i != o)
                {
                    keys[o] = keys[i];
                    values[o] = val;
                    values[i] = null;
                }

                o++;
            }
        }

        mGarbage = false;
        mSize = o;
    }

    /**
     * Adds a mapping from the specified key to the specified Object,
     * replacing the previous mapping if there was one.
     */
    public void Put(int key, E value)
    {

        int i = BinarySearch(mKeys, 0, mSize, key);

        if (i >= 0)
        {

            mValues[i] = value;

        }

        else
        {

            // ~i gives back the insertion point that BinarySearch encoded.
            i = ~i;



            // Reuses a deleted slot at the insertion point without shifting, since the order still
            // holds there.
            if (i < mSize && mValues[i] == DELETED)
            {

                mKeys[i] = key;

                mValues[i] = value;

                return;

            }



            // Compacting first may free room and avoid growing; the indices move, hence the new
            // search.
            if (mGarbage && mSize >= mKeys.Length)
            {

                gc();



                // Search again because indices may have changed.

                i = ~BinarySearch(mKeys, 0, mSize, key);

            }



            if (mSize >= mKeys.Length)
            {

                // e.g. mSize 10 needs 11: IdealIntArraySize(11) = (64-12)/4 = 13.
                int n = IdealIntArraySize(mSize + 1);



                int[] nkeys = new int[n];

                object[] nvalues = new object[n];



                System.Array.Copy(mKeys, 0, nkeys, 0, mKeys.Length);

                System.Array.Copy(mValues, 0, nvalues, 0, mValues.Length);



                mKeys = nkeys;

                mValues = nvalues;

            }



            // Shifts the tail right by one to open slot i, keeping the keys sorted.
            if (mSize - i != 0)
            {

                System.Array.Copy(mKeys, i, mKeys, i + 1, mSize - i);

                System.Array.Copy(mValues, i, mValues, i + 1, mSize - i);

            }



            mKeys[i] = key;

            mValues[i] = value;

            mSize++;

        }

    }

    public int Count
    {
        get
        {
            if (mGarbage)
            {
                gc();
            }

            return mSize;
        }
    }

    /**
     * Given an index in the range <code>0...size()-1</code>, returns
     * the key from the <code>index</code>th key-value mapping that this
     * CSparseArray stores.
     */
    public int KeyAt(int index)
    {
        // Compacts first so that index means the position among live entries only.
        if (mGarbage)
        {
            gc();
        }

        return mKeys[index];
    }

    /**
     * Given an index in the range <code>0...size()-1</code>, returns
     * the value from the <code>index</code>th key-value mapping that this
     * CSparseArray stores.
     */
    public E ValueAt(int index)
    {
        if (mGarbage)
        {
            gc();
        }

        return (E)mValues[index];
    }

    /**
     * Given an index in the range <code>0...size()-1</code>, sets a new
     * value for the <code>index</code>th key-value mapping that this
     * CSparseArray stores.
     */
    public void SetValueAt(int index, E value)
    {
        if (mGarbage)
        {
            gc();
        }

        mValues[index] = value;
    }

    /**
     * Returns the index for which {@link #KeyAt} would return the
     * specified key, or a negative number if the specified
     * key is not mapped.
     */
    public int IndexOfKey(int key)
    {
        if (mGarbage)
        {
            gc();
        }

        return BinarySearch(mKeys, 0, mSize, key);
    }

    /**
     * Returns an index for which {@link #ValueAt} would return the
     * specified key, or a negative number if no keys map to the
     * specified value.
     * Beware that this is a linear search, unlike lookups by key,
     * and that multiple keys can map to the same value and this will
     * find only one of them.
     */
    public int IndexOfValue(E value)
    {
        if (mGarbage)
        {
            gc();
        }

        for (int i = 0; i < mSize; i++)
        {

            // Compares references, not Equals.
            if (mValues[i] == value)
            {

                return i;

            }

        }

        return -1;
    }

    /**
     * Removes all key-value mappings from this CSparseArray.
     */
    public void Clear()
    {
        // Keys stay in the array; only the values are cleared so they can be collected.
        int n = mSize;

        object[] values = mValues;

        for (int i = 0; i < n; i++)
        {
            values[i] = null;
        }

        mSize = 0;

        mGarbage = false;
    }

    /**
     * Puts a key/value pair into the array, optimizing for the case where
     * the key is greater than all existing keys in the array.
     */
    public void Append(int key, E value)
    {

        // A key that is not greater than the last one takes the slower sorted Put path.
        if (mSize != 0 && key <= mKeys[mSize - 1])
        {
            Put(key, value);
            return;
        }

        if (mGarbage && mSize >= mKeys.Length)
        {
            gc();
        }

        int pos = mSize;
        if (pos >= mKeys.Length)
        {
            int n = IdealIntArraySize(pos + 1);

            int[] nkeys = new int[n];
            object[] nvalues = new object[n];

            System.Array.Copy(mKeys, 0, nkeys, 0, mKeys.Length);
            System.Array.Copy(mValues, 0, nvalues, 0, mValues.Length);

            mKeys = nkeys;
            mValues = nvalues;
        }

        mKeys[pos] = key;
        mValues[pos] = value;
        mSize = pos + 1;
    }

    private static int BinarySearch(int[] a, int start, int len, int key)
    {

        // Searches the range bounded by low and high, both exclusive. A miss returns
        // ~insertionPoint, which is always negative.
        int high = start + len, low = start - 1, guess;



        while (high - low > 1)
        {
            guess = (high + low) / 2;



            if (a[guess] < key)
                low = guess;

            else
                high = guess;

        }



        if (high == start + len)
            return ~(start + len);

        else if (a[high] == key)
            return high;

        else
            return ~high;

    }
    /**
	 * Returns an appropriate size for an array with the specified number of 
	 * elements. For example, if you're planning to add a number of elements
	 * to an array, it may be the most memory-efficient approach to create
	 * the array with a size returned by this method and populate it
	 * one-by-one instead of creating the array with its "natural" size and
	 * then repeatedly copying it.
	 * 
	 * This method currently
	 * returns the next higher power of two (except for the common small values
	 * 12, 20, 36 which are kept for backward compatibility), but this is
	 * an implementation detail that may change without notice.
	 * 
	 * @param need The minimum number of elements that you want to fit in
	 * the array.
	 * @return An appropriate size for an array to fit at least this 
	 * many elements.
	 * @hide
	 */
    public static int IdealByteArraySize(int need)
    {
        // Returns 2^i - 12 for the smallest i from 4 that fits, e.g. need 40 gives 52; a need
        // above 2^31 - 12 comes back unchanged.
        for (int i = 4; i < 32; i++)
        {
            if (need <= (1 << i) - 12)
            {
                return (1 << i) - 12;
            }
        }

        return need;
    }
    /**
	 * Returns an appropriate size for an int array with the specified number of 
	 * elements. For example, if you're planning to add a number of elements
	 * to an array, it may be the most memory-efficient approach to create
	 * the array with a size returned by this method and populate it
	 * one-by-one instead of creating the array with its "natural" size and
	 * then repeatedly copying it.
	 * 
	 * This method currently
	 * returns the next higher power of two (except for the common small values
	 * 12, 20, 36 which are kept for backward compatibility), but this is
	 * an implementation detail that may change without notice.
	 * 
	 * @param need The minimum number of elements that you want to fit in
	 * the array.
	 * @return An appropriate size for an array to fit at least this 
	 * many elements.
	 * @hide
	 */
    public static int IdealIntArraySize(int need)
    {
        // Sized in bytes at 4 per int, e.g. need 10 gives 40 bytes, then 52, then 13 slots.
        return IdealByteArraySize(need * 4) / 4;
    }

    private int[] mKeys;
    private object[] mValues;
    private int mSize;
}
