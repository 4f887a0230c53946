// Stand-in for AX.Text.Analyzer.IAnalyzer of the outside library AX.Text, which can't be had.
namespace AX.Text.Analyzer
{
    /// <summary>
    /// Marks an analyzer that reports diagnostics on a compilation.
    /// </summary>
    public interface IAnalyzer
    {
    }
}
