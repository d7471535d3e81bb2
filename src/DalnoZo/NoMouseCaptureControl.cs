/*
 * A WinForms control that keeps its mouse capture when a button is released. Where Control has the
 * private state members, the constructor sets a private capture-mode flag through reflection.
 * WndProc then sends each button-up message to WmMouseUp, which raises the click, double-click,
 * context-menu and MouseUp events itself and releases capture only if that flag is clear. The
 * reflection helpers look each private member up by name on every call. Without those members,
 * every message goes to the base WndProc.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DalnoZo
{
  public class NoMouseCaptureControl : Control
  {
    /// <summary>
    /// Window message numbers handled in WndProc; WM_CONTEXTMENU is only sent, never handled here.
    /// </summary>
    const int WM_CONTEXTMENU = 0x7B;
    const int WM_LBUTTONUP = 0x202;
    const int WM_RBUTTONUP = 0x205;
    const int WM_MBUTTONUP = 0x208;
    const int WM_XBUTTONUP = 0x20C;
    
    [DllImport("user32.dll", CharSet=CharSet.Auto)]
    static extern IntPtr SendMessage(HandleRef hWnd, int msg, IntPtr wParam, IntPtr lParam);

    [StructLayout( LayoutKind.Sequential )]
    struct POINTSTRUCT
    {
      public int x;
      public int y;

      public POINTSTRUCT( int x, int y )
      {
        this.x = x;
        this.y = y;
      }
    }

    [DllImport("user32.dll", EntryPoint="WindowFromPoint", CharSet=CharSet.Auto, ExactSpelling=true)]
    static extern IntPtr _WindowFromPoint( POINTSTRUCT pt );


    /// <summary>
    /// Values of Control's private state bits, read by name so they match the running framework.
    /// </summary>
    static int STATE_DOUBLECLICKFIRED { get { return (int)typeof( Control ).GetField( "STATE_DOUBLECLICKFIRED", BindingFlags.NonPublic | BindingFlags.Static ).GetValue( null ); } }
    static int STATE_MOUSEPRESSED { get { return (int)typeof( Control ).GetField( "STATE_MOUSEPRESSED", BindingFlags.NonPublic | BindingFlags.Static ).GetValue( null ); } }
    static int STATE_VALIDATIONCANCELLED { get { return (int)typeof( Control ).GetField( "STATE_VALIDATIONCANCELLED", BindingFlags.NonPublic | BindingFlags.Static ).GetValue( null ); } }
    static int STATE2_MAINTAINSOWNCAPTUREMODE { get { return (int)typeof( Control ).GetField( "STATE2_MAINTAINSOWNCAPTUREMODE", BindingFlags.NonPublic | BindingFlags.Static ).GetValue( null ); } }

    bool ValidationCancelled { get { return (bool)typeof( Control ).GetProperty( "ValidationCancelled", BindingFlags.NonPublic | BindingFlags.Instance ).GetValue( this, null ); } }

    /// <summary>
    /// Calls Control's private flag getters and setters on this instance; the "2" variants work on
    /// the second set of flags.
    /// </summary>
    bool GetState( int flag )
    {
      return (bool)typeof( Control ).GetMethod( "GetState", BindingFlags.NonPublic | BindingFlags.Instance ).Invoke( this, new object[] { flag } );
    }

    bool GetState2( int flag )
    {
      return (bool)typeof( Control ).GetMethod( "GetState2", BindingFlags.NonPublic | BindingFlags.Instance ).Invoke( this, new object[] { flag } );
    }

    void SetState( int flag, bool value )
    {
      typeof( Control ).GetMethod( "SetState", BindingFlags.NonPublic | BindingFlags.Instance ).Invoke( this, new object[] { flag, value } );
    }

    void SetState2( int flag, bool value )
    {
      typeof( Control ).GetMethod( "SetState2", BindingFlags.NonPublic | BindingFlags.Instance ).Invoke( this, new object[] { flag, value } );
    }


    // Mono's Control has none of .NET Framework's private state members: there the control keeps the base behaviour
    static readonly bool HasStateMembers = typeof( Control ).GetMethod( "SetState2", BindingFlags.NonPublic | BindingFlags.Instance ) != null;

    public NoMouseCaptureControl() : base()
    {
      // Don't release the mouse when the button comes up
      if( HasStateMembers )
        SetState2( STATE2_MAINTAINSOWNCAPTUREMODE, true );
    }

    /// <summary>
    /// Returns the handle of the window at a screen point; WmMouseUp compares it with Handle to
    /// tell whether the pointer is still over the control.
    /// </summary>
    public static IntPtr WindowFromPoint( int x, int y )
    {
      POINTSTRUCT pts = new POINTSTRUCT( x, y );
      return _WindowFromPoint( pts );
    }

    private void WmMouseUp( ref Message m, MouseButtons button, int clicks )
    {
      try
      {
        // LParam holds client coordinates as signed 16-bit halves, so points left of or above the
        // control come out negative.
        int x = Utility.SignedLOWORD( m.LParam );
        int y = Utility.SignedHIWORD( m.LParam );

        Point pt = new Point( x, y );
        // Screen coordinates serve both the hit test and the WM_CONTEXTMENU lParam.
        pt = PointToScreen( pt );

        // Without UserMouse, the default window procedure handles the release; with it, releasing
        // the right button raises the context menu.
        if( !GetStyle( ControlStyles.UserMouse ) )
        {
          base.DefWndProc( ref m );
        }
        else if( button == MouseButtons.Right )
        {
          // send the WM_CONTEXTMENU to this control
          SendMessage( new HandleRef( this, this.Handle ), WM_CONTEXTMENU, this.Handle, Utility.MAKELPARAM( pt.X, pt.Y ) );
        }

        // we want to fire the standard click event, but only if the mouse is currently
        // depressed, and then only if the mouse hasn't been moved off the control.
        bool fireClick = GetStyle( ControlStyles.StandardClick ) && GetState( STATE_MOUSEPRESSED ) && ( !IsDisposed && WindowFromPoint( pt.X, pt.Y ) == Handle );

        if( fireClick && !ValidationCancelled )
        {
          // If a double click was flagged during the press, the double-click events are raised
          // with a count of 2 in place of the single-click ones.
          if( !GetState( STATE_DOUBLECLICKFIRED ) )
          {
            OnClick( new MouseEventArgs( button, clicks, Utility.SignedLOWORD( m.LParam ), Utility.SignedHIWORD( m.LParam ), 0 ) );
            OnMouseClick( new MouseEventArgs( button, clicks, Utility.SignedLOWORD( m.LParam ), Utility.SignedHIWORD( m.LParam ), 0 ) );
          }
          else
          {
            OnDoubleClick( new MouseEventArgs( button, 2, Utility.SignedLOWORD( m.LParam ), Utility.SignedHIWORD( m.LParam ), 0 ) );
            OnMouseDoubleClick( new MouseEventArgs( button, 2, Utility.SignedLOWORD( m.LParam ), Utility.SignedHIWORD( m.LParam ), 0 ) );
          }
        }

        OnMouseUp( new MouseEventArgs( button, clicks, Utility.SignedLOWORD( m.LParam ), Utility.SignedHIWORD( m.LParam ), 0 ) );
      }
      finally
      {
        // Runs even when a handler throws, so the next press starts with cleared flags; while the
        // constructor's flag is set, capture is left as it is.
        SetState( STATE_DOUBLECLICKFIRED, false );
        SetState( STATE_MOUSEPRESSED, false );
        SetState( STATE_VALIDATIONCANCELLED, false );
        if( !GetState2( STATE2_MAINTAINSOWNCAPTUREMODE ) )
        {
          Capture = false;
        }
      }
    }

    /// <summary>
    /// Turns wParam's button field into a MouseButtons value through Control's private GetXButton.
    /// </summary>
    MouseButtons GetXButton( int wparam )
    {
      return (MouseButtons)typeof( Control ).GetMethod( "GetXButton", BindingFlags.NonPublic | BindingFlags.Instance ).Invoke( this, new object[] { wparam } );
    }

    protected override void WndProc( ref Message m )
    {
      // Switching on 0 when the private members are missing matches no case, so every message then
      // takes the base path.
      switch( HasStateMembers ? m.Msg : 0 )
      {
        case WM_LBUTTONUP:
          WmMouseUp( ref m, MouseButtons.Left, 1 );
          break;

        case WM_MBUTTONUP:
          WmMouseUp( ref m, MouseButtons.Middle, 1 );
          break;

        case WM_XBUTTONUP:
          // For X buttons, the high word of WParam tells which button came up.
          WmMouseUp( ref m, GetXButton( Utility.HIWORD( m.WParam ) ), 1 );
          break;

        case WM_RBUTTONUP:
          WmMouseUp( ref m, MouseButtons.Right, 1 );
          break;

        default:
          base.WndProc( ref m );
          break;
      }
    }
  }
}
