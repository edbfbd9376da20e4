namespace BaseLibrary.Database.SqlGenerator
{
    public abstract class Expression : IJoinable
    {
        protected Expression()
        {

        }

        /// <summary>
        /// SelectQuery treats this empty default as "*" when it is used as the select list.
        /// </summary>
        public virtual string Evaluate()
        {
            return "";
        }
    }
}
