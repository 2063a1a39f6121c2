// Stand-in for the Chartboost SDK's CBExternal: no Chartboost ad is ever on screen, so the back key is never taken.
namespace ChartboostSDK
{
    public static class CBExternal
    {
        public static bool onBackPressed() { return false; }
    }
}
