/*
 * Keeps a running sum and count of ratios so their mean can be read, and single ratios can be
 * removed again.
 */
using System;

namespace Cyvidex.Text
{
    [Serializable]
    internal struct SttrInfo
    {
        double TotalRatio;
        int TotalCount;

        public void Add(double ratio)
        {
            TotalRatio += ratio;
            TotalCount++;
        }

        public void Subtract(double ratio)
        {
            TotalRatio -= ratio;
            TotalCount--;
        }

        public void Reset()
        {
            TotalCount = 0;
            TotalRatio = 0;
        }

        public double Ratio
        {
            // Mean of the held ratios: adding 0.4 and 0.6 gives 0.5; with a count of zero the
            // result is NaN.
            get { return TotalRatio / TotalCount; }
        }
    }
}
