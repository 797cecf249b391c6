namespace SolleVo.UiKit.Avalonia.Controls
{
    /// <summary>
    /// Controls how aggregates are calculated.
    /// </summary>
    public enum PeldevioAggregateMode
    {
        /// <summary>
        /// Auto is zero, so it is the value of an unset field.
        /// </summary>
        Auto,

        Manual
    }
}
