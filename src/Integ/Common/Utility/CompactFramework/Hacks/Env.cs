/*
 * Exposes the current user's name from Environment.UserName as a static property.
 */
using System;

namespace Mivolin.Integ.Common.Utility.CompactFramework.Hacks
{
    public static class Env
    {
        public static string UserName
        {
            get { return Environment.UserName; }
        }
    }
}
