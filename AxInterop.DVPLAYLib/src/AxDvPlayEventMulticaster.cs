/*
 * Receives playback and mouse callbacks from the player's event interface and re-raises each one
 * on the owning host wrapper, passing the wrapper as sender. Each callback wraps its arguments in
 * an event-args object and calls the matching Raise method, keeping no state but the parent.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DVPLAYLib;

namespace AxDVPLAYLib 
{
    /// <summary>
    /// With no generated class interface, callers reach these methods only through _DDvPlayEvents.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class AxDvPlayEventMulticaster : _DDvPlayEvents 
	{
		
		/// <summary>
		/// Set once by the constructor; a null parent makes every callback throw.
		/// </summary>
		private AxDvPlay parent;
		
		public AxDvPlayEventMulticaster(AxDvPlay parent) 
		{
			this.parent = parent;
		}
		
		public virtual void Complete()
		{
			EventArgs e = new EventArgs();
			parent.RaiseOnComplete(parent, e);
		}
		
		public virtual void PositionChange(double posizione)
		{
			_DDvPlayEvents_PositionChangeEvent e = new _DDvPlayEvents_PositionChangeEvent(posizione);
			parent.RaiseOnPositionChange(parent, e);
		}
		
		public virtual void MouseDown(short button, short shift, int x, int y)
		{
			// Button, shift and coordinates pass through unchanged, with no conversion to Windows
			// Forms mouse arguments.
			_DDvPlayEvents_MouseDownEvent e = new _DDvPlayEvents_MouseDownEvent(button, shift, x, y);
			parent.RaiseOnMouseDownEvent(parent, e);
		}
		
		public virtual void MouseMove(short button, short shift, int x, int y)
		{
			_DDvPlayEvents_MouseMoveEvent e = new _DDvPlayEvents_MouseMoveEvent(button, shift, x, y);
			parent.RaiseOnMouseMoveEvent(parent, e);
		}
		
		public virtual void MouseUp(short button, short shift, int x, int y)
		{
			_DDvPlayEvents_MouseUpEvent e = new _DDvPlayEvents_MouseUpEvent(button, shift, x, y);
			parent.RaiseOnMouseUpEvent(parent, e);
		}
		
		public virtual void DblClick()
		{
			// Double-click carries no data, so empty EventArgs suffice.
			EventArgs e = new EventArgs();
			parent.RaiseOnDblClick(parent, e);
		}
		

	}


}
