/*
 * Describes a named area with coordinates and a set of markets, and builds a pipe-separated filter
 * string from those markets' names.
 */
using System.Text;
using System.Text.RegularExpressions;

namespace CustomerApp.Common.Models
{
    public class MarketArea
    {
        private string _name;

        public string Name
        {
            get { return _name; }
            set
            {
                // Keeps only ASCII letters and plus signs, so unlike Market.Name spaces go too:
                // "New York" becomes "NewYork". A null value throws ArgumentNullException.
                Regex rgx = new Regex("[^a-zA-Z+]");
                _name = rgx.Replace(value, "");
            }
        }

        public string Title { get; set; }

        public string Slug { get; set; }

        public Coordinate Coordinates { get; set; }

        public Market[] Markets { get; set; }

        /// <summary>
        /// Each market name gets a pipe in front, so markets "A" and "B" give "|A|B". An empty
        /// array gives an empty string, and a null Markets array throws.
        /// </summary>
        public string QueryFilter
        {
            get
            {
                StringBuilder qBuilder = new StringBuilder();

                if (Markets.Length == 0)
                {
                    return qBuilder.ToString();
                }

                foreach (Market market in Markets)
                {
                    qBuilder.Append("|" + market.Name);
                }

                return qBuilder.ToString();
            }
        }

        public bool IsSelected { get; set; }
    }
}
