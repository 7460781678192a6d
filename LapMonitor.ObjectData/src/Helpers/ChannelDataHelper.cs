using System.Collections.Generic;

namespace LapMonitor.ObjectData.Helpers
{
    public static class ChannelDataHelper
    {
        /// <summary>
        /// A null input is returned as null. Sums follow the dictionary's enumeration order, not
        /// key order; values {1:2, 2:3, 3:5} give {1:2, 2:5, 3:10}.
        /// </summary>
        public static Dictionary<int, double> IntegrateData(this Dictionary<int, double> data)
        {
            if (data == null)
            {
                return data;
            }

            var cumulativeSum = 0.0;
            // A new dictionary is built, so the input is left unchanged.
            var result = new Dictionary<int, double>(data.Count);

            foreach (var kvp in data)
            {
                cumulativeSum += kvp.Value; // Add the current value to the cumulative sum
                result[kvp.Key] = cumulativeSum; // Store the cumulative sum with the same key
            }

            return result;
        }
    }
}
