namespace ValroLin
{
    public static class StringExtension
    {
        /// <summary>
        /// Upper-cases the first character and leaves the rest as it is: "travel" gives "Travel".
        /// </summary>
        public static string Capitalize(this string value)
        {
            if (string.IsNullOrEmpty(value)) return value;
            return char.ToUpper(value[0]) + value.Substring(1);
        }
    }
}
