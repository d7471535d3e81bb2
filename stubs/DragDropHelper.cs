// Stand-in for the Windows shell's drag-image helper (COM class CLSID_DragDropHelper, 4657278A-411B-11D2-839A-00C04FD918D0),
// which Mono cannot create: it shows no drag image and answers S_OK to every call.
using System;
using System.Drawing;
using System.Windows.Forms;
using IDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;

public class DragDropHelper : IDropTargetHelper
{
    const int S_OK = 0;

    /// <summary>
    /// Every argument is ignored, hwndTarget and pDataObject included.
    /// </summary>
    public int DragEnter(IntPtr hwndTarget, IDataObject pDataObject, ref Point ppt, DragDropEffects dwEffect) => S_OK;
    public int DragLeave() => S_OK;
    public int DragOver(ref Point ppt, DragDropEffects dwEffect) => S_OK;
    public int Drop(IDataObject pDataObject, ref Point ppt, DragDropEffects dwEffect) => S_OK;
    public int Show(bool fShow) => S_OK;
}
