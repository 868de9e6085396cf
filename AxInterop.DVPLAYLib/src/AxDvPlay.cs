/*
 * Stand-in for the ActiveX host wrapper of the DvPlay video player (the class the ActiveX importer
 * generates): the player control itself is a device component that cannot run here. It carries the
 * events the event multicaster raises and their argument types, so that the multicaster compiles.
 */
using System;
using System.Windows.Forms;

namespace AxDVPLAYLib
{
    /// <summary>
    /// Each delegate pairs with one argument class below and one event on AxDvPlay, and the
    /// matching Raise method passes sender and arguments through unchanged.
    /// </summary>
    public delegate void _DDvPlayEvents_PositionChangeEventHandler(object sender, _DDvPlayEvents_PositionChangeEvent e);
    public delegate void _DDvPlayEvents_MouseDownEventHandler(object sender, _DDvPlayEvents_MouseDownEvent e);
    public delegate void _DDvPlayEvents_MouseMoveEventHandler(object sender, _DDvPlayEvents_MouseMoveEvent e);
    public delegate void _DDvPlayEvents_MouseUpEventHandler(object sender, _DDvPlayEvents_MouseUpEvent e);

    public class _DDvPlayEvents_PositionChangeEvent
    {
        /// <summary>
        /// Public and mutable: the constructor sets it once, but any handler can read or overwrite
        /// it before later handlers run.
        /// </summary>
        public double posizione;
        public _DDvPlayEvents_PositionChangeEvent(double posizione) { this.posizione = posizione; }
    }

    public class _DDvPlayEvents_MouseDownEvent
    {
        /// <summary>
        /// The three mouse argument classes share these four fields, with button and shift as short
        /// and the coordinates as int.
        /// </summary>
        public short button; public short shift; public int x; public int y;
        public _DDvPlayEvents_MouseDownEvent(short button, short shift, int x, int y) { this.button = button; this.shift = shift; this.x = x; this.y = y; }
    }

    public class _DDvPlayEvents_MouseMoveEvent
    {
        public short button; public short shift; public int x; public int y;
        public _DDvPlayEvents_MouseMoveEvent(short button, short shift, int x, int y) { this.button = button; this.shift = shift; this.x = x; this.y = y; }
    }

    public class _DDvPlayEvents_MouseUpEvent
    {
        public short button; public short shift; public int x; public int y;
        public _DDvPlayEvents_MouseUpEvent(short button, short shift, int x, int y) { this.button = button; this.shift = shift; this.x = x; this.y = y; }
    }

    public class AxDvPlay : AxHost
    {
        /// <summary>
        /// AxHost uses this class id string to create the underlying ActiveX control, so the
        /// registered component must match it.
        /// </summary>
        public AxDvPlay() : base("7379c018-9869-4f44-a6c9-97fcd94f9915") { }

        /// <summary>
        /// OnComplete and OnDblClick use plain EventHandler and carry no data of their own.
        /// </summary>
        public event EventHandler OnComplete;
        public event _DDvPlayEvents_PositionChangeEventHandler OnPositionChange;
        public event _DDvPlayEvents_MouseDownEventHandler OnMouseDownEvent;
        public event _DDvPlayEvents_MouseMoveEventHandler OnMouseMoveEvent;
        public event _DDvPlayEvents_MouseUpEventHandler OnMouseUpEvent;
        public event EventHandler OnDblClick;

        /// <summary>
        /// Only code in this assembly can fire these events because the Raise methods are internal.
        /// With no subscribers the null-conditional invoke does nothing, and handlers run
        /// synchronously on the caller's thread in subscription order.
        /// </summary>
        internal void RaiseOnComplete(object sender, EventArgs e) { OnComplete?.Invoke(sender, e); }
        internal void RaiseOnPositionChange(object sender, _DDvPlayEvents_PositionChangeEvent e) { OnPositionChange?.Invoke(sender, e); }
        internal void RaiseOnMouseDownEvent(object sender, _DDvPlayEvents_MouseDownEvent e) { OnMouseDownEvent?.Invoke(sender, e); }
        internal void RaiseOnMouseMoveEvent(object sender, _DDvPlayEvents_MouseMoveEvent e) { OnMouseMoveEvent?.Invoke(sender, e); }
        internal void RaiseOnMouseUpEvent(object sender, _DDvPlayEvents_MouseUpEvent e) { OnMouseUpEvent?.Invoke(sender, e); }
        internal void RaiseOnDblClick(object sender, EventArgs e) { OnDblClick?.Invoke(sender, e); }
    }
}
