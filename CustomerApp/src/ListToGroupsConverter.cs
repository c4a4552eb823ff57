/*
 * Binding converter that splits a sequence into consecutive chunks, taking the chunk size from the
 * converter parameter (an int or a numeric string). Convert parses the size and passes the
 * sequence to GetElements, which wraps each chunk's object array in a one-item Tuple. A size of
 * zero or less, or a value that is not enumerable, is returned unchanged.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace CustomerApp
{
    public class ListToGroupsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int groupSize = 0;
            if (parameter is int)
            {
                groupSize = (int)parameter;
            }
            else if (parameter is string strVal)
            {
                int.TryParse(strVal, out groupSize);
            }

            if (groupSize > 0)
            {
                if (value is IEnumerable enumerable)
                {
                    return GetElements(groupSize, enumerable);
                }
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private Collection<object> GetElements(int groupSize, IEnumerable elements)
        {
            var groups = new Collection<object>();
            int index = 0;
            object[] currentGroup = null;
            foreach (var element in elements)
            {
                if (currentGroup == null)
                {
                    currentGroup = new object[groupSize];
                }
                currentGroup[index] = element;
                // The index wraps to 0 once a chunk is full. For example, with size 3 it goes 1,
                // 2, 0, and at 0 the chunk is closed.
                index = (index + 1) % groupSize;
                if (index == 0)
                {
                    groups.Add(new Tuple<object[]>(currentGroup));
                    currentGroup = null;
                }
            }
            if (index > 0)
            {
                // A partial chunk is trimmed only when at least two slots are empty. With size 3
                // and 4 elements, index is 1 and the chunk shrinks to length 1. With 5 elements,
                // index is 2 and the chunk keeps length 3 with a trailing null.
                if (index < groupSize - 1)
                {
                    var smallerGroup = currentGroup;
                    currentGroup = new object[index];
                    Array.Copy(smallerGroup, currentGroup, index);
                }
                groups.Add(new Tuple<object[]>(currentGroup));
            }

            return groups;
        }
    }
}
