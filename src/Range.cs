/*
 * Wraps a pair of doubles as a range, exposing the first as Minimum and the second as Maximum; the
 * constructor stores them as given, without checking or swapping them.
 */
using System;

namespace DaqCentral
{
    internal class Range: DaqCentral.Utilities.Pair<double, double>
    {
        //-----------------------------------------------------------------------------
        // Variables






        //-- Functions --//
        //-----------------------------------------------------------------------------
        // Constructors

        internal Range(double min, double max)
            :
            base(min, max)
        {
        }







        //-----------------------------------------------------------------------------
        // Properties

        internal double Minimum
        {
            get { return Object1; }
        }

        internal double Maximum
        {
            get { return Object2; }
        }
    }
}
