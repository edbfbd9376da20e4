/*
 * Defines two serializable exception types for the database layer, each a plain Exception subclass
 * with only a message constructor and a message-plus-inner-exception constructor.
 */
using System;

namespace BaseLibrary.Database
{
    [Serializable]
    public class TableEmptyException : Exception
    {
        public TableEmptyException(string message) : base(message) { }
        public TableEmptyException(string message, Exception inner) : base(message, inner) { }
    }

    [Serializable]
    public class DatabaseException : Exception
    {
        public DatabaseException(string message) : base(message) { }
        public DatabaseException(string message, Exception inner) : base(message, inner) { }
    }
}
