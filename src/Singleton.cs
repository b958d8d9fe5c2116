/*
 * Lazily creates one shared T on first Instance access; ResetInstance makes the next access create
 * a new one.
 */
namespace GallaVia
{
    public class Singleton<T> where T : Singleton<T>, new()
    {
        private static T _instance;

        protected static T Instance => _instance ?? (_instance = new T());

        public static void ResetInstance()
        {
            _instance = null;
        }
    }
}
