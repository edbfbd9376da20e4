/*
 * Internal choice of sending a project by mail, file transfer manager, or desktop.
 */
namespace BaseLibrary.Support
{
    internal enum ProjectSendMethod
    {
        Mail,
        FiletransferManager,
        PutOnDesktop
    };
}
