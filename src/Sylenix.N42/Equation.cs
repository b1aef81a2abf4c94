/*
 * Parses a calibration equation from XML and evaluates it at a point. FromXml reads the model
 * type, form text, optional limits, a covariance list and the coefficient sets. Evaluate checks
 * the limits, then dispatches on Model to one of five formulas. Each formula draws its
 * coefficients from the first set, or for Pade from the sets tagged 1 and 2. Inputs outside the
 * limits, and unknown models, are returned unchanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace Sylenix.N42
{
    public class Equation
    {
        public List<Coefficients> Coefficients { get; set; }
        public IEnumerable<double> CovarianceMatrix { get; set; }
        public string Form { get; set; }
        public double? LowerLimit { get; set; }
        public EquationType Model { get; set; }
        public double? UpperLimit { get; set; }
        public static Equation FromXml(XmlElement xml)
        {
            Equation out_Equation = null;

            if (xml != null)
            {
                out_Equation = new Equation();

                if (Enum.TryParse(xml.GetAttribute("Model"), out EquationType model))
                {
                    out_Equation.Model = model;
                }

                out_Equation.Form = xml.GetAttribute("Form");

                // Limits use the invariant culture, so "1,000.5" parses as one thousand and a half
                // on any machine. An absent or unparseable limit stays null and bounds nothing.
                if (double.TryParse(xml.GetAttribute("LowerLimit"), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double lowLimit))
                {
                    out_Equation.LowerLimit = lowLimit;
                }

                if (double.TryParse(xml.GetAttribute("UpperLimit"), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double upperLimit))
                {
                    out_Equation.UpperLimit = upperLimit;
                }

                out_Equation.CovarianceMatrix = N42XmlHelper.GetDoubleList(xml, "CovarianceMatrix");

                // Coefficients
                out_Equation.Coefficients = new List<Coefficients>();
                foreach (XmlElement el in N42XmlHelper.GetChildNodesByTagName(xml, "Coefficients"))
                {
                    out_Equation.Coefficients.Add(Sylenix.N42.Coefficients.FromXml(el));
                }
            }

            return out_Equation;
        }



        /// <summary>
        /// Select is deferred, so each enumeration of the result evaluates every value again.
        /// </summary>
        public IEnumerable<double> Evaluate(List<double> values)
        {
            return values.Select((x) => Evaluate(x));
        }

        public double Evaluate(double x)
        {
            var answer = x;

            if (IsWithinLimits(x))
            {
                // https://nucleus.iaea.org/sites/gammaspectra/Shared%20Documents/GammaSpectraIsotopeIdentification_N42_V4.pdf
                switch (Model)
                {
                    case EquationType.Polynomial:
                        answer = Polynomial(x);
                        break;
                    case EquationType.Pade:
                        answer = Pade(x);
                        break;
                    case EquationType.Exponential:
                        answer = Exponential(x);
                        break;
                    case EquationType.PolyLogarithmic:
                        answer = PolyLogarithmic(x);
                        break;
                    case EquationType.FullRangeFraction:
                        answer = FullRangeFraction(x);
                        break;
                    default:
                        answer = x;
                        break;
                }
            }

            return answer;
        }

        /// <summary>
        /// With coefficients a, b and c it returns a + b·e^(c·x), with missing coefficients
        /// counting as 0; a = 1, b = 2, c = 0 gives 3. With no coefficient set, x is returned.
        /// </summary>
        double Exponential(double x)
        {
            var answer = x;

            var coeffs = GetFirstCoefficientValue();
            if (coeffs != null)
            {
                var base_e = 2.718281828459045;
                var a = coeffs.ElementAtOrDefault(0);
                var b = coeffs.ElementAtOrDefault(1);
                var c = coeffs.ElementAtOrDefault(2);

                //y = a + b*exp(c*xpos);
                //y = a + b*e^(c*xpos)
                answer = a + b * Math.Pow(base_e, c * x);
            }

            return answer;
        }

        /// <summary>
        /// The last coefficient is b in e/(1 + b·x), and all earlier ones form a polynomial; [1, 2,
        /// 0.5] at x = 2 gives 1 + 4 + e/2 ≈ 6.36. With no coefficient set the result is 0.
        /// </summary>
        double FullRangeFraction(double x)
        {
            double answer = 0;

            var coeffs = GetFirstCoefficientValue();
            if (coeffs != null)
            {
                //y = sum_0^(n-1) [ (x^j)*coeffs[j] ]  + 2.7182/(1 + x*b[n] )
                for (int j = 0; j < coeffs.Count - 1; j++)
                {
                    answer += coeffs[j] * Math.Pow(x, j);
                }

                var b = coeffs.ElementAtOrDefault(coeffs.Count - 1);

                answer += 2.718281828459045 / (1 + b * x);

            }

            return answer;
        }

        /// <summary>
        /// Returns the Value list of the first set whose Subequation matches, or null when none
        /// does.
        /// </summary>
        List<double> GetCoefficient(int subequation)
        {
            List<double> output = this.Coefficients
            .Where(c => c.Subequation == subequation)
            .Select(c => c.Value)
            .FirstOrDefault();

            return output;
        }

        /// <summary>
        /// Ignores Subequation and takes the first set in document order, or null when there are no
        /// sets.
        /// </summary>
        List<double> GetFirstCoefficientValue()
        {
            List<double> output = this.Coefficients
                .Select(c => c.Value)
                .FirstOrDefault();

            return output;
        }

        // Determines whether the input (x) is within
        // the limits of the equation, returns TRUE if
        // there are no limits set
        bool IsWithinLimits(double x)
        {
            // Both bounds are inclusive: with limits 10 and 20, the value 20 is evaluated and 20.1
            // is returned as is.
            if (LowerLimit.HasValue && x < LowerLimit)
                return false;

            if (UpperLimit.HasValue && x > UpperLimit)
                return false;

            return true;
        }

        /// <summary>
        /// Divides the polynomial of subequation 1 by that of subequation 2; [0, 1] over [1] at x =
        /// 4 gives 4. A missing subequation makes Polynomial fall back to the first set.
        /// </summary>
        double Pade(double x)
        {

            var sub1coeffs = GetCoefficient(1);
            var num = Polynomial(x, sub1coeffs);

            var sub2coeffs = GetCoefficient(2);
            var den = Polynomial(x, sub2coeffs);

            var answer = num / den;
            return answer;
        }

        /// <summary>
        /// Computes e raised to the sum of c[k]·L^(k−1) for k ≥ 1, where L = ln(c[0]/x); [2, 1, 3]
        /// at x = 2 gives L = 0, a sum of 1, and a result of e.
        /// </summary>
        double PolyLogarithmic(double x)
        {
            double answer = 0;

            var coeffs = GetFirstCoefficientValue();
            // With no coefficient set the result is 0, since the exponent step runs only inside
            // this branch.
            if (coeffs != null)
            {
                var a0 = coeffs.ElementAtOrDefault(0);
                var xposLog = Math.Log(a0 / x);

                for (int k = 1; k < coeffs.Count; k++)
                {
                    var coeff_k = coeffs.ElementAtOrDefault(k);
                    answer += coeff_k * Math.Pow(xposLog, (k - 1));
                }

                answer = Math.Pow(2.718281828459045, answer);
            }

            return answer;
        }

        /// <summary>
         /// Provides the value of a function in polynomial form.
         /// </summary>
         /// <param name="x">ADC value passed in the polynomial.</param>
         /// <param name="coefficients">Coefficients of the polynomial; the first coefficient set is used when null.</param>
         /// <returns>Energy for the given channel in the ADC.</returns>
         /// <remarks> 
         /// The polynomial is assumed to have this form: 
         ///     c[N]*x^N + ... + c[2]*x^2 + c[1]*x^1 + c[0]
         ///     where c[] is the array of coefficients of length N+ 1.
         /// </remarks>
        double Polynomial(double x, List<double> coefficients = null)
        {
            // Terms are computed one by one with Math.Pow; [1, 2, 3] at x = 2 gives 1 + 4 + 12 =
            // 17. With no set at all, the result is 0.
            double answer = 0;
            coefficients = coefficients ?? GetFirstCoefficientValue();

            if (coefficients != null)
            {
                for (int i = 0; i < coefficients.Count; i++)
                {
                    answer += coefficients[i] * Math.Pow(x, i);
                }
            }

            return answer;
        }
    }
}
