/*
 * Two-group significance scores over observed counts o1 and o2 and group sizes n1 and n2. The
 * expected count of each group is its share of o1 + o2 in proportion to its size, and each score
 * measures how far the observed counts are from the expected ones.
 */
using System;

namespace Cyvidex.Text
{
    using Cyvidex.Attributes;

    partial class TextMath
    {
        public static class Formula
        {
            /// <summary>
            /// Nonsingular log-likelihood formula.
            /// </summary>
            public static double LogLikelihood(int o1, int o2, int n1, int n2)
            {
                return LogLikelihood((double)o1, (double)o2, (double)n1, (double)n2);
            }

            /// <summary>
            /// Replaces a zero count, since o * Log(o / e) with o = 0 would be 0 times negative
            /// infinity, which is NaN.
            /// </summary>
            [Contributor("Roe, Alex")]
            public const double LogLikelihoodZeroReplacement = 5e-100;
            
            /// <param name="o1">Observed value (1).</param>
            /// <param name="o2">Observed value (2).</param>
            /// <param name="n1">Overall size of group (1).</param>
            /// <param name="n2">Overall size of group (2).</param>
            /// <returns>Returns the log-likelihood score as a <see cref="Double"/>.</returns>
            public static double LogLikelihood(double o1, double o2, double n1, double n2)
            {
                if (o1 == 0)
                    o1 = LogLikelihoodZeroReplacement;

                if (o2 == 0)
                    o2 = LogLikelihoodZeroReplacement;

                // For example, o1 = 10, o2 = 30 and n1 = n2 = 1000 give e1 = e2 = 20 and a score
                // of 2 * (10 ln 0.5 + 30 ln 1.5), about 10.46.
                double e1 = n1 * (o1 + o2) / (n1 + n2);
                double e2 = n2 * (o1 + o2) / (n1 + n2);

                return 2 * (o1 * Math.Log(o1 / e1) + o2 * Math.Log(o2 / e2));
            }

            public static double ExpectedValue(int vi, double o1, double o2, double n1, double n2)
            {
                // vi selects group 1 or group 2; any other value throws.
                if (vi == 1)
                    return n1 * (o1 + o2) / (n1 + n2);

                if (vi == 2)
                    return n2 * (o1 + o2) / (n1 + n2);

                throw new ArgumentException("", "vi");
            }

            public delegate double SignificanceTest(double o1, double o2, double n1, double n2);

            [Status("experimental")]
            public static double ChiSquarePearson(double o1, double o2, double n1, double n2)
            {
                // With no zero replacement here, o1 + o2 = 0 gives zero expected values and a NaN
                // result; the example above gives 5 + 5 = 10.
                double e1 = n1 * (o1 + o2) / (n1 + n2);
                double e2 = n2 * (o1 + o2) / (n1 + n2);

                return Math.Pow(o1 - e1, 2) / e1 + Math.Pow(o2 - e2, 2) / e2;
            }
        }
    }
}
