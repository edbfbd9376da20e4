namespace BaseLibrary.DataStructures.Tuple
{
    /// <summary>
    /// A pair with value equality, as System.Tuple gives it.
    /// </summary>
    public class Tuple_<T1, T2> : System.Tuple<T1, T2>
    {
        public Tuple_(T1 item1, T2 item2) : base(item1, item2) { }
    }

    public static class Tuple_
    {
        public static Tuple_<T1, T2> Create<T1, T2>(T1 item1, T2 item2)
        {
            return new Tuple_<T1, T2>(item1, item2);
        }
    }
}
