using System.Collections.Generic;
using System.Linq;

namespace CustomerApp.Common.Places
{
    /// <summary>
    /// The fields asked of the place details service. An empty list asks for none by name, so the
    /// service sends every field; that is ALL.
    /// </summary>
    public class PlacesFieldList
    {
        public static readonly PlacesFieldList ALL = new PlacesFieldList();

        private readonly List<string> _fields;

        public PlacesFieldList(params string[] fields)
        {
            _fields = fields.ToList();
        }

        public bool IsEmpty()
        {
            return _fields.Count == 0;
        }

        /// <summary>
        /// The names joined by commas, e.g. "name,geometry".
        /// </summary>
        public override string ToString()
        {
            return string.Join(",", _fields);
        }
    }
}
