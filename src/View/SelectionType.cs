namespace BrivoDor.View
{
    /// <summary>
    /// Selection control type
    /// </summary>
    public enum SelectionType
    {
        /// <summary>
        /// None has value 0, so a default SelectionType shows no selection control.
        /// </summary>
        None,
        CheckBox,
        Radio
    }
}
