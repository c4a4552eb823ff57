/*
 * Tag record with numeric id, default flag, name, and created and modified timestamps that may be
 * null.
 */
using System;

namespace CustomerApp.Common.Models.CustomerProfile
{
    public class TagResponse
    {
        public int Id { get; set; }
        public bool IsDefault { get; set; }
        public string TagName { get; set; }
        public DateTime? CreatedDateTime { get; set; }
        public DateTime? ModifiedDateTime { get; set; }
    }
}
