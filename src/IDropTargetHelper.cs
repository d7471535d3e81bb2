/*
 * Managed COM declaration of the Windows shell IDropTargetHelper, which draws the shell drag image
 * over a drop target. Its methods are meant to be called from the matching DragEnter, DragOver,
 * DragLeave and Drop handlers.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Runtime.InteropServices.ComTypes;
using IDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;

[ComImport]
[ComVisible(true)]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[Guid("4657278B-411B-11D2-839A-00C04FD918D0")]
public interface IDropTargetHelper
{
    /// <summary>
    /// PreserveSig hands back the raw HRESULT as an int instead of throwing on failure.
    /// </summary>
    [PreserveSig]
    int DragEnter(
        [In]IntPtr hwndTarget,
        [In, MarshalAs(UnmanagedType.Interface)]IDataObject pDataObject,
        [In]ref Point ppt,
        [In]DragDropEffects dwEffect);

    [PreserveSig]
    int DragLeave();

    [PreserveSig]
    int DragOver(
        [In]ref Point ppt,
        [In]DragDropEffects dwEffect);

    [PreserveSig]
    int Drop(
        [In, MarshalAs(UnmanagedType.Interface)]IDataObject pDataObject,
        [In]ref Point ppt,
        [In]DragDropEffects dwEffect);

    [PreserveSig]
    int Show(
        [In]bool fShow);
}
