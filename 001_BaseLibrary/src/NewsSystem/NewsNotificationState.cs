/*
 * Internal three-state setting: disabled, all, or only selected tags.
 */
namespace BaseLibrary.NewsSystem
{
    internal enum NewsNotificationState
    {
        Disabled,
        All,
        SelectedTags
    }
}
