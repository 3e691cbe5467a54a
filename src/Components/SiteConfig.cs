/*
 * Exposes the OpenMessage app setting as an int, read again on each access and 0 when it is
 * missing or non-numeric.
 */
using System.Configuration;
using EvreTix.Common;

namespace EvreTix.Components
{
    public static class SiteConfig
    {
        public static class SiteOption
        {
            public static int OpenMessage
            {
                get { return DataConverter.CLng(ConfigurationManager.AppSettings["OpenMessage"]); }
            }
        }
    }
}
