/*
 * A string-only front for Log that passes D and E on unchanged.
 */
namespace Dev
{
    public static class Logger
    {
        public static void D(string message)
        {
            Log.D(message);
        }

        public static void E(string message)
        {
            Log.E(message);
        }
    }
}
