/*
 * Market with a title and an enabled flag. Its Name setter strips everything but ASCII letters,
 * spaces and plus signs, e.g. "St. Louis-2" becomes "St Louis"; a null value throws.
 */
using System.Text.RegularExpressions;

namespace CustomerApp.Common.Models
{
    public class Market
    {
        private string _name;

        public string Name
        {
            get { return _name; }
            set
            {
                Regex rgx = new Regex("[^a-zA-Z +]");
                _name = rgx.Replace(value, "");
            }
        }

        public string Title { get; set; }

        public bool Enabled { get; set; }
    }
}
