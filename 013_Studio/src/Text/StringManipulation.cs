namespace Studio.Text
{
    public static class StringManipulation
    {
        /// <summary>
        /// Czy obiekt jest ustawiony (różny od null)
        /// </summary>
        public static bool IsSet(this object value)
        {
            return value != null;
        }
    }
}
