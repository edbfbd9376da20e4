/*
 * Six Office programs with implicit values from 0 (Access) to 5 (FrontPage).
 */
namespace BaseLibrary.OfficeTools
{
    public enum OfficePrograms
    {
        Access,
        Excel,
        Outlook,
        PowerPoint,
        Word,
        FrontPage
    };
}
