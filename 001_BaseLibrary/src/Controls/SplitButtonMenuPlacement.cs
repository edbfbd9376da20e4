/*
 * Internal two-value enum for menu placement: Down or Right.
 */
namespace BaseLibrary.Controls
{
    internal enum SplitButtonMenuPlacement
    {
        Down,
        Right
    }
}
