/*
 * Declares the shared vocabulary of the node-graph engine: flag sets that select solver, function
 * and programmer node kinds, mode enums for single nodes, and interfaces for template access,
 * integrity repair, child creation and solver lookup by ID. Several enums give explicit numbers
 * out of declaration order, so stored or compared values follow those numbers, not the listed
 * order. The flag enums can be OR-combined, and the TypeConverter attributes route their string
 * conversion through the SolraFen.Utils converters.
 */
namespace SolraFen.BloodHound
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

     /// <summary>
     /// All is 134217727, which is 2^27 - 1 with bits 0 through 26 set, so it contains every flag
     /// below, the highest being UserDefined at bit 16; None is 0, so HasFlag(None) is true for any
     /// value.
     /// </summary>
     [Flags]
    public enum EConfidenceSolvers : long
    {
        All = 134217727,
        BarDirection = 1,
        BarLength = 2,
        FormFinder = 4,
        IndicatorChangeInSlope = 8,
        IndicatorComparison = 16,
        IndicatorCrossOver = 32,
        IndicatorInflection = 64,
        IndicatorSlope = 128,
        IndicatorThreshold = 256,
        MarketCondition = 512,
        None = 0,
        RegressionChannelPosition = 1024,
        RegressionChannelWidth = 2048,
        SupportResistance = 4096,
        SwingTrend = 8192,
        SwingVolatility = 16384,
        TimeSession = 32768,
        UserDefined = 65536,
    }

    /// <summary>
    /// Flat is 0, so a field of this type left at its default has no bias.
    /// </summary>
    public enum EDirection
    {
        Flat,           // this solver has no particular long or short bias
        Long,           // this solver prefers long
        Short,          // this solver prefers short
    }

    /// <summary>
    /// The leading carriage returns count down from seven on InputSignal (1) to none on
    /// ResetOppositeNoSignal (128), one fewer at each doubling of the value; since a carriage
    /// return sorts before any letter, an ordinal sort of these descriptions lists them in
    /// flag-value order.
    /// </summary>
    [TypeConverter(typeof(SolraFen.Utils.FlagsEnumConverter))]
    [Flags]
    public enum EFNResetOptions
    {
        [Description("\r\r\r\r\r\rInput No Signal")]
        InputNoSignal = 2,
        [Description("\r\rInput Opposite No Signal")]
        InputOppositeNoSignal = 32,
        [Description("\r\r\rInput Opposite Signal")]
        InputOppositeSignal = 16,
        [Description("\r\r\r\r\r\r\rInput Signal")]
        InputSignal = 1,
        [Description("\r\r\r\rReset No Signal")]
        ResetNoSignal = 8,
        [Description("Reset Opposite No Signal")]
        ResetOppositeNoSignal = 128,
        [Description("\rReset Opposite Signal")]
        ResetOppositeSignal = 64,
        [Description("\r\r\r\r\rReset Signal")]
        ResetSignal = 4,
    }

    /// <summary>
    /// All reuses the 2^27 - 1 mask, which covers the seven node flags here in bits 0 to 6.
    /// </summary>
    [Flags]
    public enum EFunctionNodes
    {
        All = 134217727,
        CountingNode = 1,
        InvertNode = 2,
        LongShortModifierNode = 4,
        LookbackNode = 8,
        None = 0,
        SignalBlockerNode = 16,
        SignalExtenderNode = 32,
        ToggleNode = 64,
    }

    /// <summary>
    /// Each value is a distinct bit, so hedges combine: Not | Very is 3 and Not | Very | Somewhat
    /// is 7; Very is 2 and Somewhat is 4 despite their listed order.
    /// </summary>
    [TypeConverter(typeof(SolraFen.Utils.FlagsEnumConverter))]
    [Flags]
    public enum EFuzzyHedge
    {
        None = 0,
        Not = 1,
        Somewhat = 4,
        Very = 2,
    }
   
    /// <summary>
    /// Values follow declaration order, so the default 0 is Max.
    /// </summary>
    [TypeConverter(typeof(SolraFen.Utils.EnumDescriptionConverter))]
    public enum ELBMode
    {
        Max,
        Min,
        Average,
    }

    /// <summary>
    /// Signals is 0, so a field of this type left at its default counts signals, while AllBars is 2
    /// though listed first.
    /// </summary>
    [TypeConverter(typeof(SolraFen.Utils.EnumDescriptionConverter))]
    public enum ELCNCountMode
    {
        [Description("All Bars")]
        AllBars = 2,
        [Description("Non Signals")]
        NonSignals = 1,
        Signals = 0,
    }

    [TypeConverter(typeof(SolraFen.Utils.EnumDescriptionConverter))]
    public enum ELCNOutputStyle
    {
        [Description("Analog (Fuzzy)")]
        Analog,
        Digital,
    }

    /// <summary>
    /// The default value 0 is LongMinusShort, not the first-listed Absolute, which is 2.
    /// </summary>
    [TypeConverter(typeof(SolraFen.Utils.EnumDescriptionConverter))]
    public enum ELMNDiffMode
    {
        Absolute = 2,
        [Description("Long - Short")]
        LongMinusShort = 0,
        [Description("Short - Long")]
        ShortMinusLong = 1,
    }

    [TypeConverter(typeof(SolraFen.Utils.EnumDescriptionConverter))]
    public enum ELMNDivideMode
    {
        [Description("Long / Short")]
        LongOverShort = 0,
        [Description("Short / Long")]
        ShortOverLong = 1,
    }

    /// <summary>
    /// The default value 0 is Swap, not None, which is 10, so an unset mode field means Swap.
    /// </summary>
    [TypeConverter(typeof(SolraFen.Utils.EnumDescriptionConverter))]
    public enum ELMNMode
    {
        Addition = 7,
        Average = 3,
        Difference = 8,
        Divide = 9,
        Maximum = 4,
        Minimum = 5,
        [Description("Mirror Long")]
        MirrorLong = 1,
        [Description("Mirror Short")]
        MirrorShort = 2,
        None = 10,
        Product = 6,
        Swap = 0,
    }

    public enum ELSEDecayType
    {
        None,
        Linear,
        Exponential,
        Logarithmic,
    }

    public enum ELSEMode
    {
        Overwrite,
        Add,
        Average,
    }

    /// <summary>
    /// Numbers do not follow the listed order: Toggle is 2 and NoAction is 3, and the default value
    /// 0 is ForceOn.
    /// </summary>
    [TypeConverter(typeof(SolraFen.Utils.EnumDescriptionConverter))]
    public enum ELTNAction
    {
        [Description("Force On")]
        ForceOn = 0,
        [Description("Force Off")]
        ForecOff = 1,
        [Description("No Action")]
        NoAction = 3,
        [Description("Toggle")]
        Toggle = 2,
    }

    /// <summary>
    /// Implicit values run 0 to 4 in listed order, so Additive is the default.
    /// </summary>
    public enum ELogicOperationType
    {
        Additive,
        Ratio,
        And,
        Or,
        XOr
    }

    /// <summary>
    /// Both is 0 and is the default.
    /// </summary>
    [TypeConverter(typeof(SolraFen.Utils.EnumDescriptionConverter))]
    public enum ELongShortEvaluation
    {
        [Description("Both")]
        Both = 0,
        [Description("Long Only")]
        LongOnly = 1,
        [Description("Short Only")]
        ShortOnly = 2,
    }

    /// <summary>
    /// Three node flags occupy bits 0 to 2; All uses the same 2^27 - 1 mask as the other flag sets.
    /// </summary>
    [Flags]
    public enum EProgrammerNodes
    {
        All = 134217727,
        IfThenNode = 1,
        None = 0,
        RelationalNode = 2,
        TruthTableNode = 4,
    }

    /// <summary>
    /// Values 0 to 5 are comparisons and 6 to 8 are differences, so a range check on the number
    /// separates the two groups; the default 0 is GreaterThan.
    /// </summary>
    [TypeConverter(typeof(SolraFen.Utils.EnumDescriptionConverter))]
    public enum ERelationalMode
    {
        [Description("|A - B|")]
        AbsDifference = 8,
        [Description("A - B")]
        DifferenceAB = 6,
        [Description("B - A")]
        DifferenceBA = 7,
        [Description("A = B")]
        EqualTo = 2,
        [Description("A > B")]
        GreaterThan = 0,
        [Description("A >= B")]
        GreaterThanEqualTo = 3,
        [Description("A < B")]
        LessThan = 1,
        [Description("A <= B")]
        LessThanEqualTo = 4,
        [Description("A != B")]
        NotEqualTo = 5,
    }

    /// <summary>
    /// On is 0, so an unset start state is On.
    /// </summary>
    public enum EToggleStart
    {
        On,
         Off
    }

    public interface IBloodHoundTemplateContainer
    {
        BloodHoundTemplate BloodHoundTemplate { get; }
        bool ShowSelectedTemplate { get; }
    }

    // This interface contains all the members that a view will need to
    // communicate with a controller.
    public interface IBloodHoundView
    {
        // Attach the IBloodHoundController to the view
        void Attach(IBloodHoundController controller);
    }

    /// <summary>
    /// IsRepairable and Repair both take the silent flag, so a caller can ask first and then
    /// repair; Repair also takes a window to act as owner and the template to mend, and reports
    /// success as a bool.
    /// </summary>
    public interface IIntegrityIssue
    {
        bool IsRepairable(bool bSilent);
        bool Repair(System.Windows.Forms.IWin32Window target, bool bSilent, BloodHoundTemplate template);
        string Message { get; }
    }

    public interface ILogicTemplateChildFactory
    {
        LogicTemplateChild Create();
    }

    /// <summary>
    /// Exposes a component ID and its solvers, both as a sequence and through lookup by solver ID.
    /// </summary>
    public interface ITemplateComponent
    {
        ConfidenceSolver GetSolverFromID(int iSolverID);
        int ID { get; }
        IEnumerable<ConfidenceSolver> Solvers { get; }
    }
}
