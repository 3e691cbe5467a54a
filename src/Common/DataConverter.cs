/*
 * Parses a value's string form into an int and returns 0 for null, DBNull or non-numeric input.
 */
namespace EvreTix.Common
{
    public static class DataConverter
    {
        public static int CLng(object value)
        {
            int result;
            int.TryParse(System.Convert.ToString(value), out result);
            return result;
        }
    }
}
