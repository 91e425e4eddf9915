/*
 * One bit per kind, so kinds combine: Block | Repetition is 5.
 */
using System;

namespace CalviDor.DisfluencyAnalyzer
{
    [Flags]
    public enum DisfluencyTypes
    {
        Block = 1,
        Prolongation = 2,
        Repetition = 4,
        RepetitionInMultiSyllable = 8,
        Inclusion = 16,
        Embolofrazja = 32,
        Correction = 64
    }
}
