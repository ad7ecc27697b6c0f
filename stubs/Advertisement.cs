// Stand-in for Unity's ad service: shows nothing and says that an advertisement was shown.
using System;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static void Show() => Console.WriteLine("advertisement shown (stand-in: nothing is displayed)");
    }
}
