/*
 * Two named values, Drive and Shared, distinguishing list selectors.
 */
namespace CyneTo.WPApp.Enums
{
    public enum LongListSelectors
    {
        Drive,
        Shared
    }
}
