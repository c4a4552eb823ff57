namespace CustomerApp.Common.Places
{
    /// <summary>
    /// Limits autocomplete results, e.g. "country:us". ToString gives the query part with its
    /// leading "&amp;".
    /// </summary>
    public class Components
    {
        public Components(string value)
        {
            Value = value;
        }

        public string Value { get; }

        public override string ToString()
        {
            return "&components=" + Value;
        }
    }
}
