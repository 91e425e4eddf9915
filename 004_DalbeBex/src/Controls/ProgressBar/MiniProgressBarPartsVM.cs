/*
 * Splits one progress bar into weighted parts, so the overall percentage shows both which part is
 * running and how far Value has got against ValueMax inside it. PartWeights stores running totals
 * of the absolute weights. Part and NextPart move through the parts. Each change to Part, or to
 * the weights, calls the base class's UpdatePercentage. CalculatePercentage is the override that
 * turns the current state into a number.
 */
using DalbeBex.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalbeBex.Controls.ProgressBar
{
    public class MiniProgressBarPartsVM : MiniProgressBarVM
    {
        private int _part;
        public int Part
        {
            get => _part;
            set
            {
                // An unchanged value returns early, so setting the same part again triggers no
                // recomputation.
                if (_part == value)
                    return;
                
                SetProperty(ref _part, value, () =>
                {
                    UpdatePercentage();
                }, nameof(Part));
            }
        }

        private List<int> _incrementalPartWeights;
        /// <summary>
        /// Total of the absolute weights, equal to the last running total; it is the divisor of the
        /// percentage.
        /// </summary>
        private int _weightsSum;

        public int PartCount => _incrementalPartWeights?.Count ?? 0;

        /// <summary>
        /// Part is incremented first, which recomputes the percentage, and then Value is reset to
        /// zero. Passing null keeps the previous ValueMax.
        /// </summary>
        public void NextPart(int? valueMax)
        {
            Part++;
            Value = 0;
            if (valueMax != null)
                ValueMax = (int)valueMax;
        }

        public IEnumerable<int> PartWeights
        {
            set
            {
                List<int> newWeights = new();
                int weightsSum = 0;
                foreach (int val in value)
                {
                    weightsSum += Math.Abs(val);
                    // Stores running totals: weights 2, -3, 5 become 2, 5, 10, with a sum of 10.
                    newWeights.Add(weightsSum); // incremental
                }

                if (_incrementalPartWeights == null || !_incrementalPartWeights.SequenceEqual(newWeights))
                {
                    _incrementalPartWeights = newWeights;
                    _weightsSum = weightsSum;
                    UpdatePercentage();
                }
            }
        }

        protected override double CalculatePercentage()
        {
            // With no weights the result is 0. A zero total or a negative part also gives 0, and a
            // part past the last one gives 100; otherwise the part index is known to be inside the
            // list.
            if (_incrementalPartWeights != null)
                if (_weightsSum == 0 || _part < 0)
                    return 0;
                else if (_part >= _incrementalPartWeights.Count)
                    return 100;
                else
                    _ = 0;// continue
            else
                return 0;

            // Weight of all parts finished before the current one: 0 for part 0, otherwise the
            // running total of the previous part.
            double currentPartWeight = _part - 1 < 0 ? 0 : _part - 1 >= _incrementalPartWeights.Count ? _incrementalPartWeights[_incrementalPartWeights.Count - 1] : _incrementalPartWeights[_part - 1];
            double currentPartWeightStart = _part < 0 ? _incrementalPartWeights[0] : _incrementalPartWeights[_part]; // current part weight over current part weight start

            // After the subtraction this holds only the current part's own weight.
            currentPartWeightStart -= currentPartWeight;

            // Value above ValueMax counts as the whole part, and a non-positive Value or ValueMax
            // counts as none. Example with totals 2, 5, 10, Part 1 and Value 50 of 100: (2 +
            // 3*50/100) * 100 / 10 = 35, truncated to an integer.
            return (int)((currentPartWeight + (ValueMax <= 0 || Value <= 0 ? 0 : Value > ValueMax ? currentPartWeightStart : currentPartWeightStart * Value / ValueMax)) // parts sum
              * 100 / _weightsSum); // Percentage relation over sum of all parts
        }
    }
}
