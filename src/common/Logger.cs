/*
 * Declares an empty Logger class that has only a constructor.
 */
namespace ZallaRia.common
{
    class Logger
    {
        public Logger()
        {
        }
    }
}
