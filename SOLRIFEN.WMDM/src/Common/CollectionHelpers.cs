namespace SOLRIFEN.WMDM.Common
{
    /// <summary>
    /// Converts between Hashtable and an array of key/value pairs.
    /// </summary>
    public static class CollectionHelpers
    {
        /// <summary>
        /// Takes a hashtable representing a keyvalue pair collection 
        /// and returns it as a two dimensional object array.
        /// </summary>
        /// <param name="ht">Hashtable to be converted</param>
        /// <returns>A two dimensional object array containing the keyvalue pairs</returns>
        public static object[][] ToJaggedArray(System.Collections.Hashtable ht)
        {
            object[][] outArray = new object[ht.Count][];

            int i = 0;
            // Pair order follows Hashtable enumeration and is not fixed; each inner array is {key,
            // value}.
            foreach (object key in ht.Keys)
            {
                outArray[i] = new object[] { key, ht[key] };
                i++;
            }

            return outArray;
        }

        /// <summary>
        /// Takes a two dimensional object array and returns it as a hashtable representing a keyvalue pair collection.
        /// </summary>
        /// <param name="variantArray">A two dimensional object array</param>
        /// <returns>Hashtable representing the collection of keyvalue pairs</returns>
        public static System.Collections.Hashtable ToHashtable(object[][] variantArray)
        {
            System.Collections.Hashtable ht = new System.Collections.Hashtable(variantArray.Length);
            // Each inner array needs at least two elements; any beyond the second are ignored.
            foreach (object[] keyvalue in variantArray)
            {
                object k = keyvalue[0];
                object v = keyvalue[1];
                // The indexer is used instead of Add, so a repeated key keeps its last value
                // instead of throwing; a null key still throws.
                ht[k] = v;
            }

            return ht;
        }
    }
}
