using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CustomerApp.Common.Models;

namespace CustomerApp.Services
{
    public partial class InterestedRepository
    {
        /// <summary>
        /// One form item per field of the request, named as the field, its value as invariant
        /// text.
        /// </summary>
        private static IList<FormItem> MapRequestToFormItem(ContactRequest request)
        {
            return typeof(ContactRequest).GetProperties()
                .Select(property => new FormItem
                {
                    Name = property.Name,
                    Value = Convert.ToString(property.GetValue(request), CultureInfo.InvariantCulture)
                })
                .ToList();
        }
    }
}
