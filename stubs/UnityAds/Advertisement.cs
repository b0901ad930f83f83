/*
 * Stand-in for Unity Ads (UnityEngine.Advertisements): no ad service is reached. An advertisement
 * is always ready, and showing one prints a line instead.
 */
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool IsReady() => true;

        public static void Show() => System.Console.WriteLine("Advertisement shown");
    }
}
