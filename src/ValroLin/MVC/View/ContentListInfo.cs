/*
 * Value type pairing an integer index with a one-character sort key.
 */
namespace ValroLin.MVC.View
{
    using UnityEngine;

    public struct ContentListInfo
    {
        public int index;
        public char sort;

        public ContentListInfo(int i, char c)
        {
            index = i;
            sort = c;
        }
    }
}
