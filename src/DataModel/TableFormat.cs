using System.Collections.Generic;

namespace DataModel
{
    /// <summary>
    /// The types of a table's fields, for writing their values into queries
    /// </summary>
    public class TableFormat
    {
        public enum Type { Int, Long, Str, DateTime };

        public Dictionary<string, Type> FieldTypes = new Dictionary<string, Type>();
    }
}
