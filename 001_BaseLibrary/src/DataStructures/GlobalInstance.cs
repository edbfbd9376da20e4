namespace BaseLibrary.DataStructures
{
    /// <summary>
    /// You can use this helper class for a global static instance of <c>T</c>. This is useful if <c>T</c> is not reentrant.
    /// </summary>
    public class GlobalInstance<T> where T : class, new()
    {
        /// <summary>
        /// The nested class's static constructor runs once, on first access, and the runtime makes
        /// that initialization thread-safe, so one T exists for each closed generic type.
        /// </summary>
        private class Lock
        {
            internal static readonly T instance;

            static Lock()
            {
                instance = new T();
            }
        }

        /// <summary>
        /// Every caller gets the same instance; GlobalInstance adds no locking around its use.
        /// </summary>
        public static T GetInstance()
        {
            return Lock.instance;
        }
    }
}
