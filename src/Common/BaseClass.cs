/*
 * Wraps HttpUtility HTML encoding, and CheckInjection returns exactly what Htmlcode returns.
 */
using System.Web;

namespace EvreTix.Common
{
    public static class BaseClass
    {
        public static string Htmlcode(string str)
        {
            return HttpUtility.HtmlEncode(str);
        }

        public static string CheckInjection(string str)
        {
            return Htmlcode(str);
        }
    }
}
